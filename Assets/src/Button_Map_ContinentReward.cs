/*
 * Chest button on the map for one continent reward tier. Its owner passes reward content in
 * through InitializeVariables and a chest stage through RefreshButtonState. RefreshButtonState
 * switches between an animated claimable look with a popping callout, a claimed mark, and an idle
 * passive look. A click, allowed only while IsClickable is set, hands the content and tier to the
 * continent reward controller and then opens the chest reward window; the opening sound plays as
 * that window starts opening.
 */
using LegendaryLibrary.Models.General.MapData;
using MapProgress = LegendaryLibrary.Models.General.MapData.MapProgress;
using LegendaryLibrary.Models.General.RewardData;
using UnityEngine;
using Assets.Scripts.GUI.Window;

public class Button_Map_ContinentReward : Assets.Scripts.GUI.LegendaryTeamButton
{
    public UISprite ClaimedSprite;
    public MapProgress.ContinentRewardTier ContinentRewardTier;
    public Assets.Scripts.GUI.ButtonAnimationController ChestAnimation;
    public Transform Callout;
    public AudioSource MapChestOpeningAudio;
    [HideInInspector] public ContinentRewardController.ContinentChestStages ButtonState;
    [HideInInspector] public bool IsClickable;
    private InGameRewardContent _rewardContent;

    void OnEnable()
    {
        // WindowOpening is a static event, so the handler is removed again in OnDisable and only
        // enabled buttons react to windows opening.
        WindowController.WindowOpening += WindowController_WindowOpening;
    }

    void OnDisable()
    {
        WindowController.WindowOpening -= WindowController_WindowOpening;
    }

    void WindowController_WindowOpening(WindowData windowData)
    {
        if (windowData.WindowIdentifier != WindowIdentifiers.MapChestRewardWindow)
            return;

        // Plays only for the chest reward window and only while sound is on.
        if (LT.SoundStatus == AudioStatus.On)
            LegendaryTeamUtils.PlayAudio(MapChestOpeningAudio, MapChestOpeningAudio.clip, false);
    }

    private void OnClick()
    {
        if (!IsClickable)
            return;

        // Both values are stored on the controller before the window is opened.
        LT.ContinentRewardController.ActiveChestInGameRewardContent = _rewardContent;
        LT.ContinentRewardController.ActiveChestContinentRewardTier = ContinentRewardTier;
        WindowController.Instance.OpenChildWindow(WindowIdentifiers.MapChestRewardWindow, true, true, VisibleResourceBars.Currency);
    }

    public void InitializeVariables(InGameRewardContent rewardContent)
    {
        _rewardContent = rewardContent;
    }

    public void RefreshButtonState(ContinentRewardController.ContinentChestStages buttonState)
    {
        // The callout is hidden first; only the Claimable case turns it back on.
        Callout.gameObject.SetActive(false);
        ButtonState = buttonState;
        switch (ButtonState)
        {
            case ContinentRewardController.ContinentChestStages.Claimable:
                ChestAnimation.StartAnimations();
                ClaimedSprite.gameObject.SetActive(false);
                Callout.gameObject.SetActive(true);
                // Claimable restarts the callout's scale tween from zero each time, so it pops in
                // again.
                Callout.localScale = Vector3.zero;
                Callout.GetComponent<TweenScale>().ResetToBeginning();
                Callout.GetComponent<TweenScale>().PlayForward();
                break;
            case ContinentRewardController.ContinentChestStages.Claimed:
                ChestAnimation.StopAnimations();
                ClaimedSprite.gameObject.SetActive(true);
                Callout.gameObject.SetActive(false);
                break;
            case ContinentRewardController.ContinentChestStages.Passive:
                ChestAnimation.StopAnimations();
                ClaimedSprite.gameObject.SetActive(false);
                Callout.gameObject.SetActive(false);
                break;
        }
    }

    public void ResetButtonState()
    {
        RefreshButtonState(ContinentRewardController.ContinentChestStages.Passive);
    }
}
