// Stand-in for UniWebView: keeps the url and settings, answers Load with OnLoadComplete on the next frame; no browser, nothing is fetched or shown.
using System;
using UnityEngine;

public enum UniWebViewOrientation { Portrait, LandScape }

public class UniWebViewEdgeInsets
{
    public int top, left, bottom, right;

    public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
    {
        top = aTop; left = aLeft; bottom = aBottom; right = aRight;
    }
}

// A message from the page: a url such as "uniwebview://path?key=value"; path is the part between the scheme and the query.
public class UniWebViewMessage
{
    public string rawMessage { get; private set; }
    public string path { get; private set; }

    public UniWebViewMessage(string rawMessage)
    {
        this.rawMessage = rawMessage;
        int schemeEnd = rawMessage.IndexOf("://", StringComparison.Ordinal);
        var rest = schemeEnd >= 0 ? rawMessage.Substring(schemeEnd + 3) : rawMessage;
        int query = rest.IndexOf('?');
        path = Uri.UnescapeDataString(query >= 0 ? rest.Substring(0, query) : rest);
    }
}

public static class UniWebViewHelper
{
    public static int screenWidth { get { return Screen.width; } }
    public static int screenHeight { get { return Screen.height; } }
}

public class UniWebView : MonoBehaviour
{
    public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
    public delegate bool WebViewShouldCloseDelegate(UniWebView webView);
    public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);
    public delegate UniWebViewEdgeInsets InsetsForScreenOrientationDelegate(UniWebView webView, UniWebViewOrientation orientation);

    public event LoadCompleteDelegate OnLoadComplete;
    public event WebViewShouldCloseDelegate OnWebViewShouldClose;
    public event ReceivedMessageDelegate OnReceivedMessage;
    public event InsetsForScreenOrientationDelegate InsetsForScreenOreitation;

    public string url;
    public UniWebViewEdgeInsets insets = new UniWebViewEdgeInsets(0, 0, 0, 0);
    public bool isShowing { get; private set; }
    public string spinnerLabelText { get; private set; }
    public bool showSpinnerWhenLoading { get; private set; }

    bool loading;

    public void SetSpinnerLabelText(string text) { spinnerLabelText = text; }

    public void SetShowSpinnerWhenLoading(bool show) { showSpinnerWhenLoading = show; }

    // There is no page to run the script in.
    public void EvaluatingJavaScript(string javaScript) { }

    public void Load() { loading = true; }

    public void Load(string aUrl)
    {
        url = aUrl;
        Load();
    }

    // Takes its insets from InsetsForScreenOreitation, as the view would when it appears.
    public void Show()
    {
        if (InsetsForScreenOreitation != null)
            insets = InsetsForScreenOreitation(this, Screen.width >= Screen.height ? UniWebViewOrientation.LandScape : UniWebViewOrientation.Portrait);
        isShowing = true;
    }

    public void Hide() { isShowing = false; }

    // Host/test entry: the page sends a message url (e.g. "uniwebview://Buy").
    public void ReceiveMessage(string rawMessage)
    {
        if (OnReceivedMessage != null) OnReceivedMessage(this, new UniWebViewMessage(rawMessage));
    }

    // Host/test entry: the player asks to close the view (the back button); it hides when the handler agrees.
    public void RequestClose()
    {
        if (OnWebViewShouldClose == null || OnWebViewShouldClose(this)) Hide();
    }

    // A load ends on the next frame: a well-formed absolute url counts as loaded, anything else fails.
    void Update()
    {
        if (!loading) return;
        loading = false;
        bool success = !string.IsNullOrEmpty(url) && Uri.IsWellFormedUriString(url, UriKind.Absolute);
        if (OnLoadComplete != null) OnLoadComplete(this, success, success ? null : "No valid url to load: " + url);
    }
}
