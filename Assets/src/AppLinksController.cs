/*
 * Parses a launch link that was URL-escaped twice into its parts. The link is split on '?' into at
 * least three segments. The first segment gives the URL scheme and a JSON payload that follows
 * "data=". The second holds a target_url value. The third is a query whose fb_action_types entry
 * yields an action type and the name after its colon. ParseLink returns null for empty input or
 * for fewer than three segments.
 */
using Facebook;
using LegendaryLibrary.Models.General;
using Newtonsoft.Json;
using System;
using UnityEngine;

public class AppLinksController
{
    public bool IsFacebookRequest = false;

    public string ActionType = null;
    public string ActionName = null;

    public string TargetUrl = null;

    public JSONObject Data = null;

    public string Text = null;
    public string UrlScheme = null;

    public bool IsApplinks = false;

    public static AppLinksController ParseLink(string str)
    {
        // Unescaping twice undoes two levels of URL escaping, so the separators searched for below
        // appear as plain characters.
        str = WWW.UnEscapeURL(WWW.UnEscapeURL(str));

        if (string.IsNullOrEmpty(str))
            return null;

        var parts = str.Split(new[] { '?' });

        if (parts.Length >= 3)
        {
            var appLinksController = new AppLinksController();
            appLinksController.ParseApplinksData(parts[0]);
            appLinksController.ParseTargetUrl(parts[1]);
            appLinksController.ParseFacebookUrl(parts[2]);
            appLinksController.IsApplinks = true;
            appLinksController.IsFacebookRequest = false;
            appLinksController.Text = str;

            return appLinksController;
        }

        return null;
    }

    public void ParseTargetUrl(string str)
    {
        var parts = str.Split(new[] { '=' });
        if (parts[0] == "target_url")
        {
            this.TargetUrl = parts[1];
        }
    }

    public void ParseApplinksData(string str)
    {
        // IndexOf finds the start of "data={", and adding 5 lands on the '{', so the parsed text
        // begins with the JSON object.
        var startIndex = (str.IndexOf("data={", StringComparison.Ordinal)) + 5;
        Debug.Log("LaunchJSON: " + str.Substring(startIndex));

        this.Data = JSONObject.Parse(str.Substring(startIndex));

        this.UrlScheme = str.Substring(0, str.IndexOf("://", StringComparison.Ordinal));
    }

    public void ParseFacebookUrl(string str)
    {
        Debug.Log("LaunchFB: " + str);
        var parts = str.Split(new[] { '&' });
        foreach (var part in parts)
        {
            var partStrings = part.Split(new[] { '=' });
            if (partStrings[0] == "fb_action_types")
            {
                ActionType = partStrings[1];
                // ActionName is the text between the first and second ':' of the action type, so
                // "ns:act" gives "act".
                ActionName = ActionType.Split(new[] { ':' })[1];

                Debug.Log(ActionType + " : " + ActionName);
                // Only the first fb_action_types entry is read.
                break;
            }
        }
    }
}
