/*
 * First versus-screen panel, shown while the player waits for a match. On enable it resets the
 * title, timer and leave button, pulses the title, loops the shield shake animation and counts
 * seconds in queue. A successful offline AI battle start while the versus window is open plays the
 * opponent-found sequence, sets up an AI battle and starts the energy decrease animation. When
 * that animation finishes, the versus window closes. Once asset bundles are loaded, either already
 * or through AssetsAreLoaded, the versus screen is re-initialized in deferred mode and the Game
 * window is opened.
 */
using System.Collections;
using Assets.Scripts.GUI.Window;
using Spine;
using UnityEngine;
using System.Collections.Generic;
using LegendaryLibrary.Models.Documents.User;

public class Window_VersusScreen_WaitForOpponent : VersusScreen
{
    private const string ShieldShakeAnimationName = "anm1";
    private const string ShieldSwordAnimationName = "anm2";

    public UnityEngine.Transform TimeScreen;
    public UnityEngine.Transform TitleScreen;
    public UnityEngine.Transform TransparentBackground;
    public UnityEngine.Transform ArmorAnimation;

    public UnityEngine.Transform LeaveArenaButton;

    public UILabel LabelTitle;
    public UILabel LabelTime;

    //Animations
    public SkeletonAnimation ShieldAnimation;

    public AudioClip AudioClipVersusScreenSword;

    /// <summary>
    /// Tween handle kept so OpponentFound can cancel the title pulse.
    /// </summary>
    private LTDescr _waitingForOpponentAnim;

    void OnEnable()
    {
        InitializeVariables();
        // Both subscriptions are removed in OnDisable.
        LT.Game.StartOfflineAiBattleCompleted += Game_StartOfflineAiBattleCompleted;
        EnergyPanelController.DecreaseEnergyAnimationFinished += OnDecreaseEnergyAnimationFinished;
    }
    void OnDisable()
    {
        LT.Game.StartOfflineAiBattleCompleted -= Game_StartOfflineAiBattleCompleted;
        EnergyPanelController.DecreaseEnergyAnimationFinished -= OnDecreaseEnergyAnimationFinished;
    }

    private void InitializeVariables()
    {
        ShieldAnimation.timeScale = 1.0f;
        TitleScreen.localScale = Vector3.one;
        LabelTitle.text = Loc.VersusScreen_WaitingForOpponent;
        LabelTitle.alpha = 1;
        TitleScreen.gameObject.SetActive(true);
        TimeScreen.localScale = Vector3.one;
        TimeScreen.gameObject.SetActive(true);
        // Re-enabled here because OnDecreaseEnergyAnimationFinished disables the collider.
        LeaveArenaButton.GetComponent<Collider>().enabled = true;
        LeaveArenaButton.gameObject.SetActive(true);

        // Scales the title to 0.9 and back each second, looping until cancelled in OpponentFound.
        _waitingForOpponentAnim = LeanTween.scale(LabelTitle.gameObject, 0.9f * Vector2.one, 1.0f).setEase(LeanTweenType.easeInOutCubic).setLoopType(LeanTweenType.pingPong);

        StartCoroutine(FirstScreenAnimationControl());
        StartCoroutine(LabelTimeOperations());
    }

    private IEnumerator FirstScreenAnimationControl()
    {
        ArmorAnimation.gameObject.SetActive(true);
        ShieldAnimation.gameObject.SetActive(true);

        // The common back button stays hidden while waiting.
        LT.CommonUIController.BackButton.gameObject.SetActive(false);

        // Loops the shake animation on track 1; OpponentFound later replaces it on the same track.
        ShieldAnimation.state.SetAnimation(1, ShieldShakeAnimationName, true);
        ShieldAnimation.timeScale = 0.6f;

        yield return new WaitForFixedUpdate();
    }

    private IEnumerator LabelTimeOperations()
    {
        int labelTime = 0;

        // The counter runs until the object is inactive in the hierarchy. Example: after 65
        // seconds, labelTime is 65 and is passed to GetTimeString.
        while (gameObject.activeInHierarchy)
        {
            LabelTime.text = Loc.VersusScreen_TimeInQueue + LegendaryTeamUtils.GetTimeString(labelTime);
            yield return new WaitForSeconds(1.0f);
            labelTime++;
        }

        yield return null;
    }

    /// <summary>
    /// Closes screen after DecreaseEnergy animation is finished.
    /// </summary>
    private void OnDecreaseEnergyAnimationFinished()
    {
        //Callback must be removed. Otherwise infinite loop can be experienced.
        EnergyPanelController.DecreaseEnergyAnimationFinished -= OnDecreaseEnergyAnimationFinished;

        // Disabling the collider stops the leave button from being used while the screen closes.
        LeaveArenaButton.GetComponent<Collider>().enabled = false;
        // The title shrinks to 0.4 scale and closes.
        PanAnimation.Scale(TitleScreen.gameObject, TitleScreen.transform.localScale, Vector3.one * 0.4f, 0.4f, LeanTweenType.easeInOutBack,0,ScreenOperationsAfterAnimate.Close);

        CloseVersusScreen(VisibleResourceBars.Automatic, () =>
           {
               // If the energy panel's assets are loaded, the game starts now; otherwise a small
               // loading panel shows, resource bars are hidden and AssetsAreLoaded finishes the
               // job.
               if (LT.CommonUIController.EnergyPanelController.IsAssetsLoaded)
               {
                   // InitializeVersusScreen(false) runs first so its MainWindowChanged handler is
                   // subscribed before the Game window is opened.
                   LT.CommonUIController.VersusScreenController.InitializeVersusScreen(false);
                   LT.OpenWindow(LegendaryTeamWindows.Game, false);
               }
               else
               {
                   LT.LoadingController.ShowLoadingPanel(LoadingScreenTypes.Small, false, true);
                   WindowController.Instance.SetVisibleResourceBars(VisibleResourceBars.None);
                   LT.AssetBundleController.AssetsAreLoaded += AssetBundleController_AssetsAreLoaded;
               }
           }
        );               
    }

    protected void AssetBundleController_AssetsAreLoaded()
    {
        // Unsubscribes first so later asset loads do not open the game again.
        LT.AssetBundleController.AssetsAreLoaded -= AssetBundleController_AssetsAreLoaded;
        LT.CommonUIController.VersusScreenController.InitializeVersusScreen(false);
        LT.OpenWindow(LegendaryTeamWindows.Game, false);
    }

    private void Game_StartOfflineAiBattleCompleted(bool isSuccessfull)
    {
        // Ignores failed starts and starts that arrive after the versus window has closed.
        if (!isSuccessfull || !WindowController.Instance.IsWindowOpened(WindowIdentifiers.VersusScreen))
            return;

        StartCoroutine(OpponentFound());

        LT.Game.CurrentBattleMode = BattleModes.Ai;

        LT.GameController.AmIFirstTeam = true;

        int selectedStageId25;

        // With MaxAchievedMapId above 2, a random stage between 1 and that value is used;
        // otherwise stage 1. Example: a value of 2 gives 1.
        selectedStageId25 = LT.UserData.MaxAchievedMapId > 2 ? (int)RandomNumberGenerator.Instance.ArrangedRandom(1, LT.UserData.MaxAchievedMapId) : 1;
        LT.MapController.SelectedStageId25 = selectedStageId25;
        LT.AIController.IsAIControllerActive = true;
  
        // The finish event of this animation drives OnDecreaseEnergyAnimationFinished.
        LT.CommonUIController.EnergyPanelController.StartDecreaseEnergyAnimation();
    }

    private IEnumerator OpponentFound()
    {
        LeaveArenaButton.gameObject.SetActive(false);
        _waitingForOpponentAnim.cancel();
        LabelTitle.transform.localScale = Vector3.one;
        LabelTitle.text = Loc.Game_OpponentFound;

        LT.AudioController.PlayGuiAudio(AudioClipVersusScreenSword, null, 0.5f);

        ShieldAnimation.timeScale = 0.6f;
        ShieldAnimation.state.SetAnimation(1, ShieldSwordAnimationName, false);
        // Waits for the full length of the sword animation, read from the skeleton data.
        float shieldSeconAnimationDuration = ShieldAnimation.skeleton.data.FindAnimation(ShieldSwordAnimationName).Duration;
        yield return new WaitForSeconds(shieldSeconAnimationDuration);
    }
}
