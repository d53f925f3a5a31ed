/*
 * A plain data holder for one Facebook friend, with name, ids, profile picture, a score, furthest
 * progress and per-map-mode scores.
 */
using System.Collections.Generic;
using LegendaryLibrary.Models.General.MapData;

public class FacebookFriendWhoPlayedGameInfos
{
    public string Name;
    public string Username;
    public string FacebookId;
    public float Score;
    public int MaxAchievedId;
    public string ProfilePictureUrl;
    public MapModes MaxAchievedMapMode;
    public Dictionary<MapModes, int> Scores;
}
