/*
 * One row of the guild list. PopulateItem fills the labels and flag sprites from a GuildSummary,
 * and clicking the row makes it the list window's current selection.
 */
using Assets.Dranolio.PanScrollView;
using LegendaryLibrary.Models.Documents.Guild;
using UnityEngine;

public class GuildListScrollViewItem : PanScrollViewItem<GuildSummary>
{
    public UILabel LabelGuildName;
    public UILabel LabelMembers;
    public UILabel LabelTeamScore;
    public UILabel LabelRank;
    public UISprite SpriteFlag;
    public UISprite SpriteFlagIcon;
    public UISprite SpriteFlagBackground;
    public GuildSummary GuildSummary;
    public int GuildRank;
    private Window_Guild_GuildList _guildList;

    private void OnClick()
    {
        // Relies on _guildList, which is only assigned in PopulateItem.
        _guildList.CurrentSelectedGuildListScrollViewItem = this;
    }

    public override void PopulateItem(GuildSummary guildSummary)
    {
        _guildList = LegendaryTeam.Instance.GuildController.GuildListWindowController.GuildListWindow;
        // Overall rank from page and position: page 3, page size 20 and Index 4 give 2 * 20 + 4 +
        // 1 = 45.
        var rank = ((_guildList.CurrentPage - 1) * _guildList.PageSize) + Index + 1;
        // A zero-padded name such as 0045 makes object names sort in the same order as ranks.
        transform.name = rank.ToString("0000");
        GuildSummary = guildSummary;
        GuildRank = rank;

        if (string.IsNullOrEmpty(_guildList.SearchText))
        {
            // Numeric ranks are shown only while no search text is set; search results show x
            // instead.
            LabelRank.text = rank.ToString();
        }
        else
        {
            LabelRank.text = "x";
        }
        LabelGuildName.text = guildSummary.Name;
        LabelMembers.text = string.Format("{0}/{1}", guildSummary.MemberCount, guildSummary.MemberLimit);
        // The score is truncated to an int and shown with group separators, e.g. 12345.7 becomes
        // 12,345.
        LabelTeamScore.text = ((int)guildSummary.GuildScore).ToString("N0");
        LegendaryTeam.Instance.GuildController.PlaceFlagVisual(guildSummary.Visuals, ref SpriteFlag, ref SpriteFlagIcon, ref SpriteFlagBackground);
    }
}
