/*
 * Drives the vault item-upgrade window: it takes a chosen item and gem, sends the upgrade request,
 * waits for the reply, plays the blacksmith animation and shows the before-and-after stats.
 * InitializeItemUpgradeWindow fills the left panel with current stats and leaves the right panel
 * as "??". StartUpgradeItem, or a gem already chosen, leads to UpgradeItem, which subscribes to
 * LT.Game.UpgradeItemCompleted and sends the request. Game_UpgradeItemCompleted either starts the
 * result animation, whose coroutine ends in UpgradeFinished, or resets the window on an unexpected
 * error. CurrentUpgradeStatus and CurrentUsedGemType are the shared state: ArrangeUpgradeVariables
 * reads both to decide what is shown, and UpgradeItem runs only while the status is None.
 */
using System;
using System.Collections;
using Assets.Scripts.GUI.Window;

namespace Assets.Scripts.GUI.Vault.Upgrade
{
	using LegendaryLibrary.Models.Documents.User;
	using LegendaryLibrary.Models.General.ItemData;
	using LegendaryLibrary.Photon.Operations;
	using UnityEngine;

	public class Window_Vault_ItemUpgrade : MonoBehaviour
	{
		/// <summary>
		/// Slot and attachment names on the blacksmith Spine skeleton; ArrangeUpgradeVariables puts
		/// one of the three tier attachments into the root slot according to the gem type.
		/// </summary>
		private const string UpgradeItemCrystalAttachmentRootName = "Crystal/griCrystal";
		private const string UpgradeItemCrystalAttachmentTier1Name = "Crystal/griCrystalTwo";
		private const string UpgradeItemCrystalAttachmentTier2Name = "Crystal/griCrystalThree";
		private const string UpgradeItemCrystalAttachmentTier3Name = "Crystal/griCrystalFour";
		private const string UpgradeItemCrystalStand = "crystal";
		/// <summary>
		/// Animation names played on track 1: green lightning on success, red on failure, and the
		/// vertical spark loop once a result is in.
		/// </summary>
		private const string UpgradeItemGreenLightning = "lighting1";
		private const string UpgradeItemRedLightning = "lighting2";
		private const string UpgradeItemSparkMovingVertically = "spark2";

		/// <summary>
		/// Raised from UpgradeFinished with the result, or with false when the reply is an
		/// unexpected error.
		/// </summary>
		public event Action<bool> ItemUpgradeCompleted;

		/// <summary>
		/// Raised with true just before an upgrade request is sent.
		/// </summary>
		public event Action<bool> ItemUpgradeStarted;

		private LegendaryTeam _lt;

		public LegendaryTeam LT
		{
			// Caches the singleton on first read.
			get { return _lt ?? (_lt = LegendaryTeam.Instance); }
		}

		#region Public Variables 

		[HideInInspector]
		public  UserItem SelectedUserItem;
		[HideInInspector] 
		public  Item SelectedItem;
		[HideInInspector] 
		public  SlotTypes SelectedSlotType;
		[HideInInspector] 
		public  int SelectedInventoryID;
		/// <summary>
		/// Defective means no gem chosen; any other value left here makes
		/// InitializeItemUpgradeWindow start the upgrade at once.
		/// </summary>
		[HideInInspector] 
		public  UpgradeGemTypes CurrentUsedGemType;
		/// <summary>
		/// None while idle, InProgress from the request until the reply, then FinishedSuccess or
		/// FinishedFailed until UpgradeFinished sets it back to None.
		/// </summary>
		[HideInInspector] 
		public  UpgradeStatus CurrentUpgradeStatus;
		#endregion

		#region Unity Editor Variables

		public UILabel LeftPanelItemNameLabel;

		public UILabel LeftPanelItemStatArmorLabel;

		public UILabel LeftPanelItemStatHealthLabel;

		public UILabel LeftPanelItemStatAttackLabel;

		public UILabel RightPanelItemNameLabel;

		public UILabel RightPanelItemStatArmorLabel;

		public UILabel RightPanelItemStatHealthLabel;

		public UILabel RightPanelItemStatAttackLabel;

		public UILabel UpgradedHealthStatLabel;

		public UILabel UpgradedAttackStatLabel;

		public UILabel UpgradedArmorStatLabel;

		public UILabel ItemUpgradeProgressLabel;

		public UISprite RightPanelItemSprite;

		public UISprite LeftPanelItemSprite;

		public Transform ButtonSelectGem;

		public Button_ItemUpgrade_UpgradeAgain ButtonUpgradeAgain;

		public Button_ItemUpgrade_OpenInventory ButtonSelectItem;

		public SkeletonAnimation BlackSmithSpineAnimation;

		public Window_ItemUpgrade_Gems ItemUpgradeGemsWindow;

		public AudioSource AudioSourceItemUpgrade;

		public AudioClip AudioClipItemUpgradeSucceded;

		public AudioClip AudioClipItemUpgradeFailed;

		public AudioClip AudioClipItemUpgradeDefault;

		#endregion

		#region Private Variables

		/// <summary>
		/// Kept from the reply until UpgradeFinished reports it through ItemUpgradeCompleted after
		/// the animation.
		/// </summary>
		private bool _isUpgradeSuccessful;

		#endregion

		#region Unity Events

		/// <summary>
		/// Every opening resets the window to idle with no gem, so leftover state from an earlier
		/// run cannot start an upgrade. The static close-button subscription is paired with the
		/// removal in OnDisable.
		/// </summary>
		void OnEnable()
		{
			WindowController.CloseButtonClicked += ItemUpgrade_CloseButtonClicked;
			CurrentUpgradeStatus = UpgradeStatus.None;
			CurrentUsedGemType = UpgradeGemTypes.Defective;
			ArrangeUpgradeVariables();
			LT.MainMenuController.UpgradeItemExclamation.gameObject.SetActive(false);
			AudioSourceItemUpgrade.mute = LT.SoundStatus == AudioStatus.Off;
		}

		void OnDisable()
		{
			WindowController.CloseButtonClicked -= ItemUpgrade_CloseButtonClicked;
		}

		#endregion
		
		/// <summary>
		/// Loads the item into the window and opens it, or refreshes it if already open. A null
		/// userItem leaves both panels as "??" and shows the select-item prompt. When a gem was
		/// picked before the item, StartUpgradeItem opened the inventory picker, whose slot press
		/// calls back here with the gem type still set, so the upgrade starts immediately.
		/// </summary>
		public void InitializeItemUpgradeWindow(UserItem userItem, SlotTypes selectedSlotType,int selectedInventoryID, bool closeOtherWindows)
		{
			SelectedUserItem = userItem;
			SelectedItem = SelectedUserItem != null ? LT.Items[SelectedUserItem.ItemId] : null;
			SelectedSlotType = selectedSlotType;
			SelectedInventoryID = selectedInventoryID;
			UpgradedArmorStatLabel.gameObject.SetActive(false);
			UpgradedAttackStatLabel.gameObject.SetActive(false);
			UpgradedHealthStatLabel.gameObject.SetActive(false);
			ButtonSelectItem.SelectLabel.gameObject.SetActive(SelectedUserItem == null);
			ButtonSelectItem.ShiningAnimator.gameObject.SetActive(SelectedUserItem == null);
			ButtonSelectItem.gameObject.SetActive(true);

			if (!ItemUpgradeGemsWindow.gameObject.activeInHierarchy)
			{
				ItemUpgradeGemsWindow.gameObject.SetActive(true);
			}

			if (SelectedUserItem != null)
			{
				// Left panel shows stats at the item's current level; attack is the floored mean
				// of min and max damage, e.g. 10 and 13 give 11. The "f0" format matters because
				// UpgradeFinished parses these labels back as integers.
				var baseItemStat = LegendaryTeamUtils.CalculateItemStats(SelectedItem, SelectedUserItem.Level);
				LeftPanelItemNameLabel.text = LegendaryTeamUtils.GetLocalizedItemName(SelectedItem, SelectedUserItem.Level).ToUpperInvariant();
				LeftPanelItemStatArmorLabel.text = string.Format("{0:f0}", baseItemStat.Armor);
				LeftPanelItemStatAttackLabel.text = string.Format("{0:f0}", Math.Floor((baseItemStat.MaxDamage + baseItemStat.MinDamage)/2f));
				LeftPanelItemStatHealthLabel.text = string.Format("{0:f0}", baseItemStat.HitPoints);
				LeftPanelItemSprite.gameObject.SetActive(true);
				LegendaryTeamUtils.GetAndSetItemIcon(SelectedItem, ref LeftPanelItemSprite);

				// The right panel stays unknown until UpgradeFinished writes the new level's
				// values.
				RightPanelItemNameLabel.text = (LegendaryTeamUtils.GetLocalizedItemName(SelectedItem, 0) + " (+?)").ToUpperInvariant();
				RightPanelItemStatArmorLabel.text = "??";
				RightPanelItemStatHealthLabel.text = "??";
				RightPanelItemStatAttackLabel.text = "??";
				RightPanelItemSprite.gameObject.SetActive(true);
				LegendaryTeamUtils.GetAndSetItemIcon(SelectedItem, ref RightPanelItemSprite);

				if (
						CurrentUsedGemType != UpgradeGemTypes.Defective
					)
				{
					UpgradeItem(CurrentUsedGemType);
				}
			}
			else
			{
				LeftPanelItemSprite.gameObject.SetActive(false);
				LeftPanelItemNameLabel.text = "??";
				LeftPanelItemStatArmorLabel.text = "??";
				LeftPanelItemStatAttackLabel.text = "??";
				LeftPanelItemStatHealthLabel.text = "??";

				RightPanelItemSprite.gameObject.SetActive(false);
				RightPanelItemNameLabel.text = "??";
				RightPanelItemStatArmorLabel.text = "??";
				RightPanelItemStatHealthLabel.text = "??";
				RightPanelItemStatAttackLabel.text = "??";
			}

			// Deferred until after the next fixed update. If the window is not open yet it is
			// opened, which runs OnEnable; if it is already open OnEnable will not run again, so
			// the view is rearranged here instead.
			LegendaryTeam.Instance.DoAfterFixedUpdate(() =>
			{
				if (!WindowController.Instance.IsWindowOpened(WindowIdentifiers.VaultItemUpgrade))
				{
					WindowController.Instance.OpenChildWindow(WindowIdentifiers.VaultItemUpgrade, closeOtherWindows, true, VisibleResourceBars.Currency);
				}
				else
				{
					ArrangeUpgradeVariables();
				}
			});


		}

		/// <summary>
		/// Sets which controls, message, animation and crystal are shown for the current status and
		/// gem. None shows the gem button and a prompt; InProgress shows the blacksmith with the
		/// in-progress text; a finished status also offers Upgrade Again while the level is below
		/// 5, loops the spark animation and plays the default clip.
		/// </summary>
		private void ArrangeUpgradeVariables()
		{
			switch (CurrentUpgradeStatus)
			{
				case UpgradeStatus.None:
					ButtonUpgradeAgain.gameObject.SetActive(false);
					ItemUpgradeProgressLabel.gameObject.transform.localPosition =
						new Vector3(ItemUpgradeProgressLabel.gameObject.transform.localPosition.z,
						100f,
						ItemUpgradeProgressLabel.gameObject.transform.localPosition.z);
					ItemUpgradeProgressLabel.color = Color.white;
					ItemUpgradeProgressLabel.text = SelectedUserItem == null ? Loc.ItemUpgrade_Description_SelectItem : Loc.ItemUpgrade_Description_SelectGem;
					ButtonSelectGem.gameObject.SetActive(true);
					BlackSmithSpineAnimation.gameObject.SetActive(false);
					AudioSourceItemUpgrade.clip = null;
					break;
				case UpgradeStatus.FinishedFailed:
				case UpgradeStatus.FinishedSuccess:
				case UpgradeStatus.InProgress:
					ButtonSelectItem.gameObject.SetActive(false);
					ButtonSelectGem.gameObject.SetActive(false);
					BlackSmithSpineAnimation.gameObject.SetActive(true);

					// Basic and any unlisted gem type use the tier 1 crystal.
					switch (CurrentUsedGemType)
					{
						case UpgradeGemTypes.Basic:
							BlackSmithSpineAnimation.skeleton.SetAttachment(UpgradeItemCrystalAttachmentRootName, UpgradeItemCrystalAttachmentTier1Name);
							break;
						case UpgradeGemTypes.Professional:
							BlackSmithSpineAnimation.skeleton.SetAttachment(UpgradeItemCrystalAttachmentRootName, UpgradeItemCrystalAttachmentTier2Name);
							break;
						case UpgradeGemTypes.Master:
							BlackSmithSpineAnimation.skeleton.SetAttachment(UpgradeItemCrystalAttachmentRootName, UpgradeItemCrystalAttachmentTier3Name);
							break;
						default:
							BlackSmithSpineAnimation.skeleton.SetAttachment(UpgradeItemCrystalAttachmentRootName, UpgradeItemCrystalAttachmentTier1Name);
							break;
					}

					if (CurrentUpgradeStatus == UpgradeStatus.InProgress)
					{
						ButtonUpgradeAgain.gameObject.SetActive(false);
						ItemUpgradeProgressLabel.color = Color.white;
						ItemUpgradeProgressLabel.text = Loc.Vault_ItemUpgrade_Upgrade_In_Progress_;
					}
					else
					{
						ButtonUpgradeAgain.gameObject.SetActive(SelectedUserItem.Level < 5);
						BlackSmithSpineAnimation.state.SetAnimation(1, UpgradeItemSparkMovingVertically, true);
						LT.AudioController.PlayGuiAudio(AudioClipItemUpgradeDefault, AudioSourceItemUpgrade, 0, false);
					}
					break;
			} //end of switch
		}

		/// <summary>
		/// Sets the gems window's UpgradeAgain flag and reloads the same item. UpgradeFinished has
		/// already reset the gem to Defective, so this does not start an upgrade by itself; a gem
		/// must be picked again.
		/// </summary>
		public void UpgradeAgain()
		{
			Debug.Log("ItemUpgrade.cs: UpgradeAgain");
			LT.VaultController.ItemUpgrade.ItemUpgradeGemsWindow.UpgradeAgain = true;
			InitializeItemUpgradeWindow(SelectedUserItem, SelectedSlotType, SelectedInventoryID, false);
		}

		/// <summary>
		/// Entry point when a gem is picked. With no item yet, the gem type is kept and the
		/// inventory picker is opened; choosing a slot there reaches InitializeItemUpgradeWindow,
		/// which then starts the upgrade.
		/// </summary>
		public void StartUpgradeItem(UpgradeGemTypes gemType)
		{
			CurrentUsedGemType = gemType;
			ItemUpgradeGemsWindow.gameObject.SetActive(false);

			if (SelectedUserItem != null)
			{
				UpgradeItem(gemType);
			}
			else
			{
				LT.DoAfterFixedUpdate(() =>
				{
					WindowController.Instance.OpenChildWindow(WindowIdentifiers.VaultUpgradeItemInventory, false, true, VisibleResourceBars.Current);
				});
			}
		}

		private void UpgradeItem(UpgradeGemTypes gemType)
		{
			// Ignores the call while an upgrade is running or finishing, and for any slot type
			// other than Equipment or Storage; then nothing is subscribed or sent.
			if (
				CurrentUpgradeStatus != UpgradeStatus.None
				||
					(
						SelectedSlotType != SlotTypes.Equipment &&
						SelectedSlotType != SlotTypes.Storage
					)
				)
			{
				return;
			}

			CurrentUpgradeStatus = UpgradeStatus.InProgress;
			FireItemUpgradeStarted(true);
			// The crystal shop button is disabled for the whole upgrade and re-enabled in
			// UpgradeFinished, or in the error branch of the reply handler.
			LT.CommonUIController.ButtonAddCrystal.GetComponent<BoxCollider>().enabled = false;
			LT.CommonUIController.ButtonAddCrystal.GetComponent<UISprite>().enabled = false;
			ArrangeUpgradeVariables();
			// Subscribed before the request is sent so the reply cannot be missed; both branches
			// of the handler remove it.
			LT.Game.UpgradeItemCompleted += Game_UpgradeItemCompleted;

			// Equipment is addressed by the item type as the position, storage by the inventory
			// index.
			if (SelectedSlotType == SlotTypes.Equipment)
			{
				LT.Game.UpgradeItem(SelectedItem.CharacterType, ItemPlace.Equipment, (int) SelectedItem.ItemType, gemType);
			}
			else if (SelectedSlotType == SlotTypes.Storage)
			{
				LT.Game.UpgradeItem(SelectedItem.CharacterType, ItemPlace.Inventory, SelectedInventoryID, gemType);
			}
		}

		/// <summary>
		/// Handles the server reply. On the animated path one gem of the used type is taken off the
		/// local count, the returned item is stored, and on success it is written back to the
		/// hero's gear or inventory slot it came from. The window then enters the finished state,
		/// plays lightning at half speed, moves the message lower and hides the close button until
		/// the coroutine ends.
		/// </summary>
		void Game_UpgradeItemCompleted(bool isSucessful, UserItem userItem)
		{
			// A failed upgrade, and a max-level error like it, plays the animation with a red
			// message. Any other error resets the window and shows the error text.
			if (isSucessful || LT.Game.LatestError == ErrorCode.ItemUpgradeFailed.ToString() || LT.Game.LatestError == ErrorCode.ItemMaximumLevel.ToString())
			{
				LT.Game.UpgradeItemCompleted -= Game_UpgradeItemCompleted;
				_isUpgradeSuccessful = isSucessful;
				SelectedUserItem = userItem;

				if (LT.UserData.UpgradeGemSlot.UpgradeGemInventory.ContainsKey(CurrentUsedGemType)) //UpgradeGemInventory is updated after every success or fail upgrade
				{
					LT.UserData.UpgradeGemSlot.UpgradeGemInventory[CurrentUsedGemType]--;
				}

				if (isSucessful && LT.Heroes.ContainsKey((int) SelectedItem.CharacterType)) //If not successful, just displaying "??" should be fine.
				{
					if (SelectedSlotType == SlotTypes.Equipment && LT.Heroes[(int) SelectedItem.CharacterType].Gear.ContainsKey(SelectedItem.ItemType))
					{
						LT.Heroes[(int) SelectedItem.CharacterType].Gear[SelectedItem.ItemType] = userItem;
					}
					else if (SelectedSlotType == SlotTypes.Storage &&
					         LT.Heroes[(int) SelectedItem.CharacterType].Inventory.ContainsKey(SelectedInventoryID))
					{
						LT.Heroes[(int) SelectedItem.CharacterType].Inventory[SelectedInventoryID] = userItem;
					}
				}

				CurrentUpgradeStatus = isSucessful ? UpgradeStatus.FinishedSuccess : UpgradeStatus.FinishedFailed;
				// Half speed doubles the clip's play time, which WaitForUpgradeAnimationFinish
				// accounts for by dividing by TimeScale.
				BlackSmithSpineAnimation.state.TimeScale = 0.5f;
				BlackSmithSpineAnimation.state.SetAnimation(1, isSucessful ? UpgradeItemGreenLightning : UpgradeItemRedLightning, false);
				ItemUpgradeProgressLabel.gameObject.transform.localPosition =
					new Vector3(ItemUpgradeProgressLabel.gameObject.transform.localPosition.z,
					           -430f,
					           ItemUpgradeProgressLabel.gameObject.transform.localPosition.z);
				ItemUpgradeProgressLabel.color = isSucessful ? Color.green : Color.red;
				ItemUpgradeProgressLabel.text = isSucessful ? Loc.Vault_ItemUpgrade_Upgrade_Successful_ : Loc.Vault_ItemUpgrade_Upgrade_Failed_;
				LT.AudioController.PlayGuiAudio(isSucessful ? AudioClipItemUpgradeSucceded : AudioClipItemUpgradeFailed, AudioSourceItemUpgrade, 0, false);
				WindowController.Instance.SetCloseButtonVisibility(false);
				StartCoroutine(WaitForUpgradeAnimationFinish()); //UpgradeFinished is called in this IEnumerator
			}
			else
			{
				LT.Game.UpgradeItemCompleted -= Game_UpgradeItemCompleted;
				LT.CommonUIController.ButtonAddCrystal.GetComponent<BoxCollider>().enabled = true;
				LT.CommonUIController.ButtonAddCrystal.GetComponent<UISprite>().enabled = true;
				FireItemUpgradeCompleted(false);
				// Status and gem are reset before reinitializing so InitializeItemUpgradeWindow
				// does not start another upgrade.
				CurrentUpgradeStatus = UpgradeStatus.None;
				CurrentUsedGemType = UpgradeGemTypes.Defective;
				InitializeItemUpgradeWindow(SelectedUserItem, SelectedSlotType, SelectedInventoryID, false);
				LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, LT.Game.LatestError, 0, 0);
			}
			
		}

		/// <summary>
		/// Waits for the lightning clip on track 1 plus half a second, e.g. a 2 second clip at
		/// TimeScale 0.5 waits 4.5 seconds; with nothing on the track it waits 0. Then it restores
		/// normal speed, loops the spark and calls UpgradeFinished.
		/// </summary>
		private IEnumerator WaitForUpgradeAnimationFinish()
		{
			var animationTime = (BlackSmithSpineAnimation.state.GetCurrent(1) != null)
				                    ? BlackSmithSpineAnimation.state.GetCurrent(1).animation.duration/
				                      BlackSmithSpineAnimation.state.TimeScale + 0.5f
				                    : 0;
			yield return new WaitForSeconds(animationTime);

			BlackSmithSpineAnimation.state.TimeScale = 1f;
			BlackSmithSpineAnimation.state.SetAnimation(1, UpgradeItemSparkMovingVertically, true);

			UpgradeFinished();
		}

		/// <summary>
		/// Fills the right panel with stats at the returned level and shows a "(+n)" label only
		/// where a stat grew, comparing against the left labels parsed back as integers. For
		/// example, left attack 11 and right attack 13 show "(+2)"; a failed upgrade at the same
		/// level shows none.
		/// </summary>
		private void UpgradeFinished()
		{
			var rightPanelBaseItemStats = LegendaryTeamUtils.CalculateItemStats(SelectedItem, SelectedUserItem.Level);
			RightPanelItemNameLabel.text = LegendaryTeamUtils.GetLocalizedItemName(SelectedItem, SelectedUserItem.Level).ToUpperInvariant();
			RightPanelItemStatArmorLabel.text = string.Format("{0:n0}", rightPanelBaseItemStats.Armor);
			// This label is parsed with Convert.ToInt32 below, so it uses "f0", which adds no
			// group separators.
			RightPanelItemStatAttackLabel.text = string.Format("{0:f0}", Mathf.Floor((rightPanelBaseItemStats.MinDamage + rightPanelBaseItemStats.MaxDamage) / 2));
			RightPanelItemStatHealthLabel.text = string.Format("{0:n0}", rightPanelBaseItemStats.HitPoints);

			if ((rightPanelBaseItemStats.Armor - Convert.ToInt32(LeftPanelItemStatArmorLabel.text)) > 0)
			{
				UpgradedArmorStatLabel.gameObject.SetActive(true);
				UpgradedArmorStatLabel.text = string.Format("(+{0})",(rightPanelBaseItemStats.Armor - Convert.ToInt32(LeftPanelItemStatArmorLabel.text)).ToString());
			}
			var rightStat = System.Convert.ToInt32(RightPanelItemStatAttackLabel.text);
			var leftStat = System.Convert.ToInt32(LeftPanelItemStatAttackLabel.text);
			var difference = (int)(System.Math.Ceiling((double)(rightStat - leftStat)));

			if (difference > 0)
			{
				UpgradedAttackStatLabel.gameObject.SetActive(true);
				UpgradedAttackStatLabel.text = string.Format("(+{0})", ((int)difference).ToString());
			}

			if ((rightPanelBaseItemStats.HitPoints - Convert.ToInt32(LeftPanelItemStatHealthLabel.text)) > 0)
			{
				UpgradedHealthStatLabel.gameObject.SetActive(true);
				UpgradedHealthStatLabel.text = string.Format("(+{0})",(rightPanelBaseItemStats.HitPoints - Convert.ToInt32(LeftPanelItemStatHealthLabel.text)).ToString());
			}

			// Re-enables the crystal shop button that UpgradeItem disabled.
			LT.CommonUIController.ButtonAddCrystal.GetComponent<BoxCollider>().enabled = true;
			LT.CommonUIController.ButtonAddCrystal.GetComponent<UISprite>().enabled = true;

			FireItemUpgradeCompleted(_isUpgradeSuccessful);
			WindowController.Instance.SetCloseButtonVisibility(true);
			// Runs while the status is still FinishedSuccess or FinishedFailed, so the result view
			// with Upgrade Again is kept; only afterwards is the status set to None so another
			// request is accepted.
			ArrangeUpgradeVariables();
			CurrentUpgradeStatus = UpgradeStatus.None;
			CurrentUsedGemType = UpgradeGemTypes.Defective;
		}

		/// <summary>
		/// Clears the selection, upgrade state and the gems window's UpgradeAgain flag.
		/// </summary>
		public void LogOut()
		{
			SelectedSlotType = SlotTypes.None;
			SelectedInventoryID = 0;
			SelectedUserItem = null;
			SelectedItem = null;
			LT.VaultController.ItemUpgrade.ItemUpgradeGemsWindow.UpgradeAgain = false;
			CurrentUsedGemType = UpgradeGemTypes.Defective;
			CurrentUpgradeStatus = UpgradeStatus.None;
		}

		void FireItemUpgradeStarted(bool isSuccessful)
		{
			if (ItemUpgradeStarted != null)
			{
				ItemUpgradeStarted(isSuccessful);
			}
		}

		void FireItemUpgradeCompleted(bool isSuccessful)
		{
			if (ItemUpgradeCompleted != null)
			{
				ItemUpgradeCompleted(isSuccessful);
			}
		}


		/// <summary>
		/// Closing while the inventory picker is the current window drops a gem chosen beforehand,
		/// so a later item choice does not start an upgrade.
		/// </summary>
		private void ItemUpgrade_CloseButtonClicked()
		{
			if (WindowController.Instance.CurrentWindowIdentifier == WindowIdentifiers.VaultUpgradeItemInventory)
			{
				CurrentUsedGemType = UpgradeGemTypes.Defective;
			}
		}
	}
}
