/*
 * Plain data holder that pairs a request's name and description with Open Graph action info.
 */
using Facebook;
using LegendaryLibrary.Models.General;
using Newtonsoft.Json;
using UnityEngine;

public class FacebookRequestOpenGraph
{
    public string RequestName { get; set; }
    public string RequestDesc { get; set; }
    public AchievementsData.OpenGraphObjectInfo FacebookAction { get; set; }
}
