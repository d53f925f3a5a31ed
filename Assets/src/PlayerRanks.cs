/*
 * Plain container for the player's PVP and PVE standings, the ranked profile lists around them and
 * the player's own profile summary, with no behavior of its own.
 */
using LegendaryLibrary.Models.General.ProfileData;
using System.Collections.Generic;

public class PlayerRanks {
    public int CurrentPlayerPVPStanding;
    public int CurrentPlayerPVEStanding;
    public List<ProfileSummary> PVERankInfo;
    public List<ProfileSummary> PVERankInfoBefore;
    public List<ProfileSummary> PVERankInfoAfter;
    public List<ProfileSummary> PVPRankInfo;
    public List<ProfileSummary> PVPRankInfoBefore;
    public List<ProfileSummary> PVPRankInfoAfter;
    public ProfileSummary MyProfileSummary;

    public PlayerRanks()
    {
        
    }
}
