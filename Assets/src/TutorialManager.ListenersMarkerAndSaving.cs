/*
 * Removes every tutorial event subscription, shows and animates the pointer arrow and drag hint
 * with iTween, asks whether to skip the tutorial, and saves progress to PlayerPrefs and the
 * server. MarkToClickObject stores the target, marker position and computed offset in shared
 * fields, so ResolutionChangedMarkToClickObjectAgain can put the pointer back later without
 * recomputing the offset. Both marking methods stop any running tween, start the new one inside
 * LT.DoAfterFixedUpdate, then call ResumeMarking. SaveTutorialData subscribes
 * SyncTutorialStepCompleted before posting the sync request; that handler unsubscribes itself on
 * the matching response and raises TutorialStepSyncCompleted.
 */
using System;
using System.Linq;
using Assets.Dranolio.PanLog;
using Assets.Plugins.Pixelplacement.iTween;
using Assets.Scripts.GUI.Window;
using ExitGames.Client.Photon;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Photon.Operations;
using Newtonsoft.Json;
using UnityEngine;

public partial class TutorialManager : MonoBehaviour
{
    /// <summary>
    /// Fixed gaps added on top of the scaled collider extent, so the arrow tip sits a little
    /// outside the target's edge rather than on it.
    /// </summary>
    private const float ArrowAxisXFix = 0.05f;
    private const float ArrowAxisYFix = 0.05f;

    /// <summary>
    /// Removing a handler that was never added does nothing in C#, so this can run at any tutorial
    /// step to silence every step's handlers at once, whether each is static or instance.
    /// </summary>
    public void DeactiveAllTutorialListeners()
    {
        LT.MainWindowChanged -= WaitForBossFight_MainWindowChanged;

        // winfirstwar step
        LT.MainWindowChanged -= WinFirstWar_DefeatMainWindowChanged;
        LT.MainWindowChanged -= Common_PortalOpened;

        LT.MainWindowChanged -= Common_MainMenuEnabled;

        LT.MainWindowChanged -= ShowItemChange_VaultEnabled;
        LT.MainWindowChanged -= ShowItemBuySell_ArmoryEnabled;

        LT.MainWindowChanged -= LearnSkill_MainWindowChanged;

        LT.MainWindowChanged -= RecruitAHero_PortalOpened;

        LT.MainWindowChanged -= RecruitAHero_MainWindowChanged;

        LT.MainWindowChanged -= CollectAchievements_MainWindowChanged;

        LT.MainWindowChanged -= UpgradeItem_MainWindowChanged;

        LT.Game.EndStageCompleted -= WinFirstWar_EndStageCompleted;

        LT.Game.EndStageCompleted -= WinSecondWar_EndStageCompleted;

        LT.Game.EndStageCompleted -= CollectAchievements_EndStageCompleted;

        LT.Game.EndStageCompleted -= NormalModeComplete_EndStageCompleted;
        LT.Game.EndStageCompleted -= LegendaryModeComplete_EndStageCompleted;
        LT.Game.EndStageCompleted -= HeroicModeComplete_EndStageCompleted;

        LT.Game.EndStageCompleted -= WaitForBossFight_EndStageCompleted;
        LT.Game.EndStageCompleted -= WaitForSecondBossFight_EndStageCompleted;

        LT.Game.EndStageCompleted -= WaitForSecondContinentUnlocked_EndStageCompleted;

        LT.Game.EndStageCompleted -= DoneForV1_EndStageCompleted;

        LT.Game.EndStageCompleted -= UpgradeItem_EndStageCompleted;

        LT.Game.MoveInventoryItemCompleted -= ShowItemChange_InventoryUpdated;

        LT.Game.RenewArmoryItemsCompleted -= ShowItemBuySell_RenewArmoryItemsCompleted;

        LT.Game.BuyItemFromArmoryCompleted -= ShowItemBuySell_BuyItemFromArmoryCompleted;

        LT.Game.CollectRewardsCompleted -= Common_CollectRewardsCompleted;

        LT.Game.PurchaseHeroCompleted -= PurchaseHeroRecruitCompleted;

        LT.Game.UseSkillCompleted -= UseSkillCompleted;

        LT.Game.UseSkillPointCompleted -= LearnSkill_UseSkillPointCompleted;

        LT.Game.RegistrationCompleted -= RescuePriestRegistrationCompleted;
        LT.Game.AuthenticationCompleted -= RescuePriestAuthenticationCompleted;

        LT.Game.AchievementRewardsClaimed -= CollectAchievements_AchievementRewardsClaimed;

        LT.Game.UpgradeItemCompleted -= UpgradeItem_UpgradeItemCompleted;
        LT.Game.BoostPrepareUpgradeGemSpeedCompleted -= UpgradeItem_BoostPrepareUpgradeGemSpeedCompleted;
        LT.Game.PrepareUpgradeGemCompleted -= UpgradeItem_PrepareUpgradeGemCompleted;

        LT.AssetBundleController.AssetsAreLoaded -= AssetBundleController_AssetsAreLoaded;

        LT.SocialControl.PanFB.LoggedInCompleted -= PanFB_LoggedInCompleted;

        // RescuePriestStep
        LT.GameController.MoveBegin -= RescuePriest_MoveBegin;
        LT.GameController.MoveBegin -= RescuePriest_MoveBeginAttack;
        LT.GameController.CharacterDead -= RescuePriest_CharacterDied;
        LT.GameController.AttackBegin -= RescuePriest_AttackCommandReceived;
        LT.GameController.AttackBegin -= RescuePriest_HealTargetSelected;
        LT.GameController.DecreaseHealthCompleted -= PriestHasTakenDamage;
        LT.GameController.SkillCleared -= RescuePriest_SkillCleared;
        LT.GameController.AttackCompleted -= RescuePriest_EnemyAttackPriestCompleted;
        LT.GameController.MoveCompleted -= RescuePriest_PriestMovementCompleted;
        LT.GameController.MoveCompleted -= RescuePriest_EnemyMoveCompleted;
        LT.GameController.AttackCompleted -= RescuePriest_HealTargetCompleted;

        LT.GameController.AutoAttackUsed -= WinSecondWar_AutoAttackUsed;

        LT.GameController.TargetCharacterSelected -= OnTargetCharacterSelected;

        LT.VaultController.ItemUpgrade.ItemUpgradeCompleted -= UpgradeCompletedMarkEquip;
        LT.VaultController.ItemUpgrade.ItemUpgradeCompleted -= UpgradeItem_ItemUpgradeCompletedMarkEquip;
        LT.VaultController.ItemUpgrade.ItemUpgradeCompleted -= UpgradeItem_ItemUpgradeCompleted;
        LT.VaultController.ItemUpgrade.ItemUpgradeGemsWindow.CenterOnChild.onCenter -= UpgradeItem_CenteredGemCompleted;
        LT.VaultController.ItemUpgrade.ItemUpgradeGemsWindow.GemProducingIsFinished -= UpgradeItem_GemProducingIsFinished;

        LT.ConsulController.CenteredMenuItemHasChanged -= RecruitAHero_CenteredSliderMenuItemChanged;

        LT.InformationScreenController.ConfirmationAnswerSelected -= JoinGuild_ConfirmationAnswerSelected;

        LT.SkillsController.SkillIconClicked -= LearnSkill_SkillIconClicked;

        // WindowController's events are static, so these removals work without a window instance;
        // the step handlers subscribe to Opening, Opened, Closed and CloseButtonClicked
        // separately.
        WindowController.WindowOpened -= RecruitAHero_CharacterWindowOpened;
        WindowController.WindowClosed -= WindowController_WindowClosing;

        WindowController.WindowClosed -= Common_ConvertAccountAndShowBannersControllerWindowClosed;
        WindowController.WindowOpened -= UpgradeItem_WindowOpened;
        WindowController.WindowOpened -= ShowItemChange_WindowOpened;
        WindowController.WindowClosed -= ShowItemChange_WindowClosed;
        WindowController.WindowOpened -= Common_LevelSelectionWindowOpened;
        WindowController.WindowOpened -= Common_LevelSelectionWindowOpening;
        WindowController.WindowOpened -= GiveBasicMapInfo_DifficultyWindowOpened;
        WindowController.WindowClosed -= RecruitAHero_OwnedHeroWindowClosed;
        WindowController.WindowOpened -= RecruitAHero_DailyRewardsOpened;
        WindowController.WindowOpened -= RecruitAHero_ChildWindowOpened;
        WindowController.WindowOpening -= Common_ItemInfoWindowOpening;
        WindowController.WindowOpened -= ShowItemBuySell_ChildWindowOpened;
        WindowController.WindowClosed -= ShowItemBuySell_WindowClosed;
        WindowController.WindowClosed -= UpgradeItem_SelectGemWindowsClosed;
        WindowController.WindowOpened -= ArenaUnlocked_WindowOpened;
        WindowController.WindowClosed -= ArenaUnlocked_WindowClosed;
        WindowController.WindowOpened -= NormalModeComplete_WindowOpened;
        WindowController.WindowClosed -= NormalModeComplete_WindowClosed;
        WindowController.WindowOpening -= LearnSkill_YangChestOpening;
        WindowController.WindowOpened -= LearnSkill_YangChestOpened;
        WindowController.WindowClosed -= LearnSkill_YangChestClosed;
        WindowController.WindowClosed -= LearnSkill_ChildWindowClosed;
        WindowController.WindowOpened -= JoinGuild_WindowOpened;
        WindowController.WindowClosed -= JoinGuild_WindowClosed;

        WindowController.CloseButtonClicked -= NormalModeComplete_CloseButtonClicked;

        WindowController.WindowOpened -= DifficultySelectionWindowOpened;

        InventorySystemRoot.EquipmentSlotChanged -= ShowItemChange_EquipmentSlotChanged;
        InventorySystemRoot.SlotPressed -= UpgradeItem_InventorySystemRootSlotPressed;
        EnergyPanelController.DecreaseEnergyAnimationStarted -= Common_MapDecreaseEnergyAnimationStarted;
        YangsChestController.YangChestItemClaimed -= LearnSkill_YangChestItemClaimed;
        AvatarPanelController.ActiveHeroChanged -= ShowItemChange_ActiveHeroChanged;
        AvatarPanelController.ActiveHeroChanged -= LearnSkill_ActiveHeroChanged;
        PhotonGameClient.OperationResponseReceived -= JoinGuild_AutoJoinResponse;
    }

    /// <summary>
    /// Convenience overload that passes a zero extra offset, so the arrow is placed only by the
    /// collider-based offset computed below.
    /// </summary>
    private void MarkToClickObject(Transform targetObject, MarkerPosition placeOfMarker, float movementDistance = 0.2f, float animationSpeed = 0.4f)
    {
        MarkToClickObject(targetObject, placeOfMarker, new Vector3(0f, 0f, 0f), movementDistance, animationSpeed);
    }

    /// <summary>
    /// Computes where the pointer sits beside the target's BoxCollider, faces it toward the target,
    /// and starts a ping-pong tween of movementDistance at a speed scaled by the camera.
    /// </summary>
    private void MarkToClickObject(Transform targetObject, MarkerPosition placeOfMarker, Vector3 offset, float movementDistance = 0.2f, float animationSpeed = 0.4f)
    {
        // Kept in shared fields so a resolution change can re-mark the same target with the same
        // side and offset.
        TargetObjectTransform = targetObject;
        TargetObjectMarkerPosition = placeOfMarker;

        Vector3 displacement;
        Quaternion rotation;

        // The camera scale is capped at 1, so larger scales never speed up the tween; smaller ones
        // get the 1.5 boost further down.
        var scale = _commonCameraScale;

        if (scale >= 1f)
        {
            scale = 1f;
        }

        // For the four named positions the target must carry a BoxCollider; GetComponent returns
        // null otherwise and reading size or center then throws. The default branch never touches
        // it.
        var collider = targetObject.GetComponent<BoxCollider>();

        switch (placeOfMarker)
        {
            case MarkerPosition.LeftToRight:
                rotation = Quaternion.Euler(0, 0, 0);
                displacement = new Vector3(-1 * movementDistance, 0, 0);
                // Pushes the arrow left by half the pointer width plus the collider's x size and
                // center, scaled by 0.002, plus the fixed gap. Example: width 100, size.x 200,
                // center.x 0 gives ((50 + 200 + 0) * 0.002 + 0.05) * -1 = -0.55.
                offset += new Vector3((((PointerSprite.width / 2) + collider.size.x + collider.center.x) * 0.002f + ArrowAxisXFix) * -1, collider.center.y * 0.002f, 0f);
                break;
            case MarkerPosition.RightToLeft:
                // Flipped 180° on X and Z so the same sprite faces back toward the target from the
                // right; the offset is the mirror of the left case, without the -1.
                rotation = Quaternion.Euler(180, 0, 180);
                displacement = new Vector3(movementDistance, 0, 0);
                offset += new Vector3(((PointerSprite.width / 2) + collider.size.x + collider.center.x) * 0.002f + ArrowAxisXFix , collider.center.y * 0.002f, 0f);
                break;
            case MarkerPosition.TopToBottom:
                rotation = Quaternion.Euler(0, 0, -90);
                displacement = new Vector3(movementDistance, 0, 0);
                // The vertical cases use height and the collider's y values in the same way.
                // TopToBottom puts the arrow above the target and BottomToTop below it. As in the
                // horizontal cases, only the x of displacement is set, paired with a ±90° Z
                // rotation.
                offset += new Vector3(collider.center.x * 0.002f,
                    (((PointerSprite.height / 2) + collider.size.y + collider.center.y) * 0.002f + ArrowAxisYFix), 0f);
                break;
            case MarkerPosition.BottomToTop:
                rotation = Quaternion.Euler(0, 0, 90);
                displacement = new Vector3(-movementDistance, 0, 0);
                offset += new Vector3(collider.center.x * 0.002f,
                    (((PointerSprite.height / 2) + collider.size.y + collider.center.y) * 0.002f + ArrowAxisYFix) * -1, 0f);
                break;
            default:
                rotation = Quaternion.Euler(0, 0, 0);
                displacement = new Vector3(0, 0, 0);
                offset += new Vector3(0, 0, 0);
                break;
        }

        // Stored with the caller's extra offset already added, because the resolution re-mark
        // reads this field instead of recomputing it.
        TargetObjectOffset = offset;

        PointerSprite.transform.rotation = rotation;
        PointerSprite.gameObject.SetActive(true);
        PointerSprite.transform.position = targetObject.position + offset;

        float finalSpeed;

        // Example: animationSpeed 0.4 at camera scale 0.8 gives 0.4 * 0.8 * 1.5 = 0.48; at scale
        // 1.3 the cap makes it 0.4 * 1 = 0.4.
        if (scale >= 1)
            finalSpeed = animationSpeed * scale;
        else
        {
            finalSpeed = animationSpeed * scale * 1.5f;
        }

        // Clears any tween already on the pointer so a new MoveBy doesn't stack on an old one and
        // drift.
        iTween.Stop(PointerSprite.gameObject);
        // The tween starts only after the next fixed update; ResumeMarking then turns on the
        // sprite and its iTween component again in case marking was paused.
        LT.DoAfterFixedUpdate(() =>
        {
            iTween.MoveBy(PointerSprite.gameObject,
                iTween.Hash("amount", displacement, "easeType", "easeInOutQuad", "loopType", "pingpong",
                    "delay", .0f, "speed", finalSpeed));

            ResumeMarking();
        });
    }

    /// <summary>
    /// Same rotation, displacement and speed rules as MarkToClickObject, but the position comes
    /// from the stored TargetObjectOffset. A MarkToClickObject call must have set it first, or the
    /// pointer lands at whatever offset the field holds.
    /// </summary>
    private void ResolutionChangedMarkToClickObjectAgain(Transform targetObject, MarkerPosition placeOfMarker, Vector3 offset, float movementDistance = 0.2f, float animationSpeed = 0.4f)
    {
        TargetObjectTransform = targetObject;
        TargetObjectMarkerPosition = placeOfMarker;

        Vector3 displacement;
        Quaternion rotation;

        var scale = _commonCameraScale;

        if (scale >= 1f)
        {
            scale = 1f;
        }

        var collider = targetObject.GetComponent<BoxCollider>();

        switch (placeOfMarker)
        {
            case MarkerPosition.LeftToRight:
                rotation = Quaternion.Euler(0, 0, 0);
                displacement = new Vector3(-1 * movementDistance, 0, 0);
                break;
            case MarkerPosition.RightToLeft:
                rotation = Quaternion.Euler(180, 0, 180);
                displacement = new Vector3(movementDistance, 0, 0);
                break;
            case MarkerPosition.TopToBottom:
                rotation = Quaternion.Euler(0, 0, -90);
                displacement = new Vector3(movementDistance, 0, 0);
                break;
            case MarkerPosition.BottomToTop:
                rotation = Quaternion.Euler(0, 0, 90);
                displacement = new Vector3(-movementDistance, 0, 0);
                break;
            default:
                rotation = Quaternion.Euler(0, 0, 0);
                displacement = new Vector3(0, 0, 0);
                break;
        }

        PointerSprite.transform.rotation = rotation;
        PointerSprite.gameObject.SetActive(true);
        PointerSprite.transform.position = targetObject.position + TargetObjectOffset;

        float finalSpeed;

        if (scale >= 1)
            finalSpeed = animationSpeed * scale;
        else
        {
            finalSpeed = animationSpeed * scale * 1.5f;
        }

        iTween.Stop(PointerSprite.gameObject);
        LT.DoAfterFixedUpdate(() =>
        {
            iTween.MoveBy(PointerSprite.gameObject,
                iTween.Hash("amount", displacement, "easeType", "easeInOutQuad", "loopType", "pingpong",
                    "delay", .0f, "speed", finalSpeed));

            ResumeMarking();
        });
    }

    /// <summary>
    /// Stops tweens on ArrowSprite, empties iTween's global tween list and hides the pointer.
    /// </summary>
    private void StopMarking()
    {
        iTween.Stop(ArrowSprite.gameObject);
        // iTween.tweens is iTween's shared registry, so clearing it forgets every registered
        // tween, not only the marker's.
        iTween.tweens.Clear();
        PointerSprite.gameObject.SetActive(false);
    }

    /// <summary>
    /// Acts on the pointer if it is active, otherwise on the drag sprite, never on both. It hides
    /// the sprite and disables its iTween component so the motion freezes where it is.
    /// ResumeMarking undoes this with the same priority.
    /// </summary>
    public void PauseMarking()
    {
        if (PointerSprite.gameObject.activeInHierarchy)
        {
            PointerSprite.enabled = false;
            // Assumes an iTween component is already on the pointer; GetComponent returns null
            // before the first tween.
            PointerSprite.transform.GetComponent<iTween>().enabled = false;
        }
        else if (DragSprite.gameObject.activeInHierarchy)
        {
            DragSprite.GetComponent<UISprite>().enabled = false;
            DragSprite.transform.GetComponent<iTween>().enabled = false;
        }
    }

    public void ResumeMarking()
    {
        if (PointerSprite.gameObject.activeInHierarchy)
        {
            PointerSprite.enabled = true;
            PointerSprite.transform.GetComponent<iTween>().enabled = true;
        }
        else if (DragSprite.gameObject.activeInHierarchy)
        {
            DragSprite.GetComponent<UISprite>().enabled = true;
            DragSprite.transform.GetComponent<iTween>().enabled = true;
        }
    }

    /// <summary>
    /// Shows the drag hand at from, pinned to z -1.4, and loops it toward to. When isBarPosition is
    /// set, the destination is the fixed point (0.08, 0.1) and the caller's to is ignored.
    /// </summary>
    private void StartDragAnimation(Vector3 from, Vector3 to, bool isBarPosition = false)
    {
        // Called early so a drag sprite left disabled by PauseMarking becomes visible again; the
        // pointer takes priority in ResumeMarking if it is still active.
        ResumeMarking();
        DragSprite.gameObject.SetActive(true);
        DragSprite.transform.position = new Vector3(from.x, from.y, -1.4f);

        if (isBarPosition)
        {
            to = new Vector3(0.08f, 0.1f);
        }

        // Rotates 0° on Y when moving left (from.x > to.x) and 180° otherwise. The amount's x
        // below is always -|to.x - from.x|, so direction is expressed only through this rotation.
        DragSprite.transform.rotation = Quaternion.Euler(0, (from.x - to.x > 0) ? 0 : 180, 0);

        iTween.Stop(DragSprite.gameObject);
        LT.DoAfterFixedUpdate(() =>
        {
            iTween.MoveBy(DragSprite.gameObject,
                iTween.Hash("amount", new Vector3(-Mathf.Abs(to.x - from.x), to.y - from.y, 0f), "easeType", "easeInOutQuad", "loopType", "loop",
                    "delay", .0f));
            ResumeMarking();
        });
    }

    private void StopDragAnimation()
    {
        DragSprite.gameObject.SetActive(false);
        // Clearing iTween's global list also drops tweens other than the drag hint's.
        iTween.tweens.Clear();
    }

    /// <summary>
    /// Hides the tutorial, shows a confirmation screen and subscribes the static answer handler.
    /// </summary>
    public static void SkipTutorialQuestion()
    {
        LT.TutorialController.gameObject.SetActive(false);
        LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Confirmation,
            Loc.InformationScreen_SkipTutorialQuestion, 0, 0, string.Empty, false, string.Empty, string.Empty,
            InformationScreenButtons.None);
        LT.InformationScreenController.ConfirmationAnswerSelected += ConfirmationAnswerSelected;
    }

    private static void ConfirmationAnswerSelected(bool isConfirmed)
    {
        // Unsubscribes first, so each question is answered by this handler exactly once and later
        // confirmation screens don't reach it.
        LT.InformationScreenController.ConfirmationAnswerSelected -= ConfirmationAnswerSelected;

        if (isConfirmed)
        {
            // With no user data, the hero objects, hero and party collections and the energy and
            // currency panels are torn down, and the Login window opens.
            if (LT.UserData == null)
            {
                // Runs before LT.Heroes is set to null below, and needs every hero key to be
                // present in LT.CharacterTransforms.
                foreach (var character in LT.Heroes)
                {
                    LT.CharacterTransforms[character.Key].gameObject.SetActive(false);
                }

                LT.Heroes = null;
                LT.UserData = null;
                LT.HeroesOnParty.Clear();

                LT.CommonUIController.EnergyPanelController.gameObject.gameObject.SetActive(false);

                LT.CommonUIController.CurrencyPanel.gameObject.SetActive(false);

                // Open child window
                WindowController.Instance.OpenChildWindow(WindowIdentifiers.Login, true);
            }
            else
            {
                LT.CommonUIController.EnergyPanelController.gameObject.gameObject.SetActive(true);
            }

            // Active currency panel
            LT.CommonUIController.CurrencyPanel.gameObject.SetActive(true);

            LT.SkipTutorial();
        }
        else
        {
            // Declining restarts the tutorial by calling its Start method directly.
            LT.TutorialController.Start();
        }
    }

    /// <summary>
    /// With increment set, saves the step after the current one. Steps before ShowItemChange are
    /// not saved anywhere; from there on the value goes to PlayerPrefs as JSON under
    /// "tutorial.json" and may also be posted to the server.
    /// </summary>
    public void SaveTutorialData(bool increment = false)
    {
        var currentStepValue = CurrentTutorialStep;
        if (increment)
        {
            currentStepValue += 1;
        }

        int currentTutorialValue;
        if (LT.UserData == null)
        {
            // With no user data the server-side value is taken as 2; it is used only in the log
            // line below.
            currentTutorialValue = 2;
        }
        else
        {
            currentTutorialValue = LT.UserData.CurrentTutorialStep;
        }

        if (currentStepValue < TutorialSteps.ShowItemChange)
            return;

        var jobj = new JSONObject();

        jobj.Add("CurrentTutorialStep", new JSONValue((int)currentStepValue));
        // PlayerPrefs holds a single object with one CurrentTutorialStep integer, overwritten on
        // each save.
        PlayerPrefs.SetString("tutorial.json", jobj.ToString());

        Log.Warning(String.Format("Tutorial step will save > {0} > LT Current Tutorial Step > {1}", currentStepValue, (TutorialSteps)currentTutorialValue));

        // The server sync happens from ShowItemChange on, with user data present, and when the
        // new step is not behind the server's. So progress is never sent backward.
        if (currentStepValue >= TutorialSteps.ShowItemChange && LT.UserData != null && LT.UserData.CurrentTutorialStep <= (int)currentStepValue)
        {
            // Subscribed before the request is posted, so the response can't arrive before a
            // handler is listening.
            PhotonGameClient.OperationResponseReceived += SyncTutorialStepCompleted;
            PhotonGameClient.Instance.PostSyncTutorialProgressRequest(currentStepValue);
        }
    }

    /// <summary>
    /// OperationResponseReceived carries every operation's response, so other codes return early
    /// and leave the subscription in place until the sync reply arrives.
    /// </summary>
    private void SyncTutorialStepCompleted(OperationCode operationCode, OperationResponse operationResponse, bool isSuccess)
    {
        if (operationCode != OperationCode.PostSyncTutorialProgress)
            return;

        PhotonGameClient.OperationResponseReceived -= SyncTutorialStepCompleted;

        byte currentStepValue = (byte)CurrentTutorialStep;
        // Sets the user's step to one past CurrentTutorialStep through a byte, e.g. step value 7
        // is stored as 8.
        LT.UserData.CurrentTutorialStep = ++currentStepValue;
        Log.Warning(String.Format("Tutorial step assigned to > {0}", (TutorialSteps)LT.UserData.CurrentTutorialStep));

        // Raised only after the user data has been updated, so listeners see the new step.
        if (TutorialStepSyncCompleted != null)
        {
            TutorialStepSyncCompleted();
        }

    }

    /// <summary>
    /// Chosen side of the arrow; the switch in both marking methods maps each value to a rotation
    /// and a bounce axis, and any other value puts the arrow unrotated on the target with no
    /// motion.
    /// </summary>
    public enum MarkerPosition
    {
        LeftToRight = 0,
        TopToBottom = 1,
        RightToLeft = 2,
        BottomToTop = 3
    }

    private enum ScrollAnimationTypes
    {
        Drag = 0,
        Mark = 1
    }

    private enum ScrollTriggerPlaces
    {
        Left = -1,
        Center = 0,
        Right = 1
    }

    public enum ZoomTypes
    {
        ZoomIn = 0,
        ZoomOut = 1
    }
}
