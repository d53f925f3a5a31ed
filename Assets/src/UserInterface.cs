/*
 * Fills a row of head sprites from the current party. Each slot up to the party size gets the
 * hero's name as its parent's tag and a matching head sprite. The remaining slots get a null tag
 * and the empty head.
 */
using System.Linq;
using LegendaryLibrary.Models.General;
using UnityEngine;

public class UserInterface : MonoBehaviour
{
    public void InitializePartyCharacterHeads(UISprite[] partyCharacterHeads)
    {
        for (int partyPosition = 0, currentPartyCharacter = 0; partyPosition < partyCharacterHeads.Length; partyPosition++)
        {
            UISprite partySprite = partyCharacterHeads[partyPosition];
            if (currentPartyCharacter < LegendaryTeam.Instance.HeroesOnParty.Count)
            {
                partySprite.transform.parent.tag = LegendaryTeam.Instance.HeroesOnParty[currentPartyCharacter].Character.Name;
                // The sprite name is "head-" plus the lower-cased character name, so a character
                // named Mage would use "head-mage".
                partySprite.spriteName = "head-" + LegendaryTeam.Instance.HeroesOnParty[currentPartyCharacter].Character.Name.ToLower();
                currentPartyCharacter++;
            }
            else
            {
                partySprite.transform.parent.tag = null;
                partySprite.spriteName = "head-empty";
            }
            // MarkAsChanged tells NGUI to redraw the sprite with its new name.
            partySprite.MarkAsChanged();
        }
    }
}
