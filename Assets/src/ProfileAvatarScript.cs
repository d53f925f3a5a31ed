/*
 * Sets one party slot's head icon. On the MyProfile screen it reads the local party; otherwise it
 * reads OthersProfile.HeroesOnOpponentParty. The sprite is "head-" plus the lowercased name, or
 * "icon-avatar-empty" when Index falls outside the party.
 */
using UnityEngine;

public class ProfileAvatarScript : MonoBehaviour
{
    public ProfileScreenType ProfileScreenType;
    public int Index;
    public UISprite HeroSprite;

    public void RefreshAvatarIcons()
    {
        if (ProfileScreenType == ProfileScreenType.MyProfile)
        {
            // For example, Index 2 with a two-hero party is out of range and shows the empty icon.
            if (Index >= 0 && Index < LegendaryTeam.Instance.HeroesOnParty.Count)
            {
                string heroSpriteName = string.Format("head-{0}", LegendaryTeam.Instance.HeroesOnParty[Index].Character.Name.ToLower());
                HeroSprite.spriteName = heroSpriteName;
            }
            else
            {
                HeroSprite.spriteName = "icon-avatar-empty";
            }
        }
        else
        {
            if (Index >= 0 && Index < LegendaryTeam.Instance.OthersProfile.HeroesOnOpponentParty.Count)
            {
                // Opponent heroes are named by CustomName, not by Character.Name.
                string heroSpriteName = string.Format("head-{0}", LegendaryTeam.Instance.OthersProfile.HeroesOnOpponentParty[Index].CustomName.ToLower());
                HeroSprite.spriteName = heroSpriteName;
            }
            else
            {
                HeroSprite.spriteName = "icon-avatar-empty";
            }
        }
    }
}
