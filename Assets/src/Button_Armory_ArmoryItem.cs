/*
 * Fills one armory slot from an item record. It sets the icon and slot frame, shows either the
 * gold or the crystal price, and shows the rank label only for shared-character items. A null item
 * hides the whole slot instead. Blackout toggles a transparent overlay over the slot,
 * independently of the item data.
 */
using System;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;
using UnityEngine;
using Object = System.Object;

public class Button_Armory_ArmoryItem : MonoBehaviour
{
	// Inspector acquired
	public int Index = 0;
	public UILabel GoldLabel;
	public UILabel CrystalLabel;
	public UILabel RankLabel;
	public UISprite ItemSprite;
	public UISprite SlotBackgroundBackSprite;
	public UISprite SlotBackgroundFrontSprite;
	public Transform TransparentBackground;
	// Inspector acquired end

	public void InitializeArmoryItem(LegendaryLibrary.Models.General.ItemData.Item item)
	{
		if (item == null)
		{
			this.gameObject.SetActive(false);
			return;
		}

		LegendaryTeamUtils.GetAndSetItemIcon(item, ref ItemSprite);

		LegendaryTeamUtils.SlotIconControl(item, ItemSprite, SlotBackgroundBackSprite, SlotBackgroundFrontSprite, null);

		// A credit price of zero means the item sells for gold. Any nonzero credit price is shown
		// instead, and the other label is hidden, so only one price is ever visible.
		if (item.Price.Credit == 0)
		{
			GoldLabel.text = item.Price.Gold.ToString("n0");
			GoldLabel.gameObject.SetActive(true);
			CrystalLabel.gameObject.SetActive(false);
		}
		else
		{
			CrystalLabel.text = item.Price.Credit.ToString("n0");
			CrystalLabel.gameObject.SetActive(true);
			GoldLabel.gameObject.SetActive(false);
		}

		// Only items of the shared character type show a rank label; all other types hide it.
		if (item.CharacterType != CharacterData.CharacterTypes.Shared)
		{
			RankLabel.gameObject.SetActive(false);
		}
		else
		{
            RankLabel.text = UnityEngine.Random.Range(1,25).ToString();
			RankLabel.gameObject.SetActive(true);			
		}

		// The slot is reactivated because an earlier call with a null item may have hidden it.
		this.gameObject.SetActive(true);
	}

    public void Blackout(bool isBlackout)
    {
        if (isBlackout)
        {
            TransparentBackground.gameObject.SetActive(true);
        }
        else
        {
            TransparentBackground.gameObject.SetActive(false);
        }
    }
}
