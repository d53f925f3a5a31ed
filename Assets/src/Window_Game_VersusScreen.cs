/*
 * Runs the versus screen shown before a battle. The first phase waits with a shaking shield, a
 * pulsing title and a queue timer. The second phase fills both teams' slots and info panels,
 * slides the panels in, shrinks a versus sprite and closes the window. Coroutines poll the
 * StopFirstScreenAnimation and StartSecondScreenAnimation flags on each fixed update to pass from
 * one phase to the next. A successful offline AI battle start plays the opponent-found animation,
 * picks a stage and starts the energy decrease. When DecreaseEnergyAnimationFinished fires, the
 * second phase begins at once if assets are loaded, or otherwise after AssetsAreLoaded.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Dranolio.PanLog;
using Assets.Scripts.GUI.Map;
using Assets.Scripts.GUI.Window;
using Spine;
using UnityEngine;
using System;
using LegendaryLibrary.Models.Documents.User;

public class Window_Game_VersusScreen : MonoBehaviour
{
    #region Constants

    /// <summary>
    /// Spine animation names passed to SetAnimation on track 1: the first loops while waiting, and
    /// the second plays once when an opponent is found.
    /// </summary>
    private const string ShieldShakeAnimationName = "anm1";
    private const string ShieldSwordAnimationName = "anm2";
    /// <summary>
    /// Starting scale of the versus sprite, which shrinks to 1 over 11 fixed updates in the second
    /// phase.
    /// </summary>
    private const float VersusSpriteInitialScale = 5f;
    private const float _speedOpenOfWindow = 2f;
    private const float _speedCloseOfWindow = .8f;

    #endregion

    #region Members

    public Transform FirstScreen;
    public Transform TimeScreen;
    public Transform TitleScreen;
    public Transform SecondScreen;
    public Transform TransparentBackground;
    public Transform SecondScreenEnemyInfo;
    public Transform SecondScreenPlayerInfo;

    public Transform ArmorAnimation;
    public Transform LeaveArenaButton;

    public UISprite SecondScreenVersusSprite;
    public SkeletonAnimation ShieldAnimation;

    public Window_Game_VersusScreenPlayerInfos MyTeamInfos;
    public Window_Game_VersusScreenPlayerInfos OtherTeamInfos;

    public List<Transform> MyTeamCharacterSlots;
    public List<Transform> OtherTeamCharacterSlots;
    public List<UISprite> MyTeamAvatars;
    public List<UISprite> OtherTeamAvatars;

    public List<UILabel> MyTeamLevelPoints;
    public List<UILabel> OtherTeamLevelPoints;

    public UILabel LabelTitle;
    public UILabel LabelTime;
    public UIGrid PlayerAvatarsGrid;
    public UIGrid EnemyAvatarsGrid;

    private bool _startSecondScreenAnimation;
   
    private PanAnimation _panAnimation;

    private MapController _mapController;
    private CommonUIController _commonUiController;
    private LegendaryTeam _lt;

    /// <summary>
    /// The info panels start this far off centre: the player panel at -480 and the enemy panel at
    /// +480 local x.
    /// </summary>
    private float _infoPanelsHorizontalInitialPosition = 480;
    /// <summary>
    /// Recomputed from the screen aspect in every OnEnable, so the 230 is replaced before the
    /// second phase reads it.
    /// </summary>
    private float InfoPanelsHorizontalPosition = 230;
	private readonly Vector3 _versusScreenScale = Vector3.one * .8f;
	private readonly Vector3 _scaleCloseOfWindow = Vector3.one * .5f;
    private Assets.Dranolio.PanLog.PanLog _log = new PanLog("VersusScreen", DebugLevels.Log);
    #endregion

    #region Events

    /// <summary>
    /// Raised after the versus child window reports that it has closed.
    /// </summary>
    public event Action VersusScreenAnimationFinished;

    #endregion

    #region Properties

    public bool StopFirstScreenAnimation { get; set; }

    public bool StartSecondScreenAnimation
    {
        get
        {
            return _startSecondScreenAnimation;
        }
        set
        {
            _startSecondScreenAnimation = value;
            // Setting true also raises StopFirstScreenAnimation, which ends the first-phase loop
            // at its next check and starts the second phase. Setting false leaves the stop flag as
            // it is.
            if (_startSecondScreenAnimation)
            {
                StopFirstScreenAnimation = true;
            }
        }
    }

    public bool IsDuelFight { get; set; }

    public LegendaryTeam LT
    {
        get
        {
            // Caches LegendaryTeam.Instance on first use; Awake calls this getter, so _lt is set
            // before other methods read the field directly.
            return _lt ?? (_lt = LegendaryTeam.Instance);
        }
    }

    #endregion

    #region Unity Functions

    private void Awake()
    {
        _mapController = LT.MapController;
        _commonUiController = LT.CommonUIController;
        _panAnimation = PanAnimation.Instance;
    }

    private void OnEnable()
    {
        // Picks the nearest of 3:2, 4:3 and 16:9 and scales the panel target by the aspect. At
        // 1920x1080 the aspect is about 1.778, nearest 16:9, which gives 235 × 1.778 ≈ 418. At
        // 1024x768 it is 1.333, which falls to the last branch: 175 × 1.333 ≈ 233. Ties also fall
        // to that branch, because both comparisons are strict.
        var aspect = Screen.width/(Screen.height*1f);
        var differenceBetween3_2 = Math.Abs(aspect - (3f/2));
        var differenceBetween4_4 = Math.Abs(aspect - (4f/3));
        var differenceBetween16_9 = Math.Abs(aspect - (16f/9));

        if (differenceBetween3_2 < differenceBetween4_4 && differenceBetween3_2 < differenceBetween16_9)
        {
            _log.Error("3:2");
            InfoPanelsHorizontalPosition = 195f * aspect;
        }
        else if (differenceBetween16_9 < differenceBetween4_4 && differenceBetween16_9 < differenceBetween3_2)
        {
            _log.Error("16:9");
            InfoPanelsHorizontalPosition = 235f * aspect;
        }
        else
        {
            _log.Error("Default");
            InfoPanelsHorizontalPosition = 175f*aspect;
        }



        _commonUiController.RankPanel.gameObject.SetActive(false);
        InitializeVersusScreen();

        // OnDisable removes both subscriptions, and the energy handler also removes itself when it
        // fires.
        LT.Game.StartOfflineAiBattleCompleted += Game_StartOfflineAiBattleCompleted;
        EnergyPanelController.DecreaseEnergyAnimationFinished += OnDecreaseEnergyAnimationFinished;
    }

    private void OnDisable()
    {
        // Resets the flag so the next opening starts with the waiting phase, unless
        // AssetsAreLoaded sets it again.
        IsDuelFight = false;

        LT.Game.StartOfflineAiBattleCompleted -= Game_StartOfflineAiBattleCompleted;
        EnergyPanelController.DecreaseEnergyAnimationFinished -= OnDecreaseEnergyAnimationFinished;
    }

    #endregion

    #region Events

    private void Game_StartOfflineAiBattleCompleted(bool isSuccessfull)
    {
        if (!isSuccessfull)
        {
            return;
        }

        // The opponent-found animation starts first, and then the battle is set up in AI mode.
        StartCoroutine(OpponentFound());

        LT.Game.CurrentBattleMode = BattleModes.Ai;

        int stageId;
        GameController gameController = LT.GameController;
        gameController.AmIFirstTeam = true;

        // Stage choice: with MaxAchievedMapId at 2 or less the stage is 1; a value of 5, for
        // example, gives ArrangedRandom(1, 5).
        if (LT.UserData.MaxAchievedMapId > 2)
        {
		    stageId = RandomNumberGenerator.Instance.ArrangedRandom(1, LT.UserData.MaxAchievedMapId);
        }
        else
        {
            stageId = 1;
        }
		LT.MapController.SelectedStageId25 = stageId;

        LT.AiCommander.enabled = true;
        // The second phase is started from OnDecreaseEnergyAnimationFinished, which OnEnable
        // subscribed to EnergyPanelController.DecreaseEnergyAnimationFinished.
        LT.CommonUIController.EnergyPanelController.StartDecreaseEnergyAnimation();
    }

    #endregion

    #region Functions

    private void InitializeVersusScreen()
    {
        // Both flags must be false here, or the first-phase loop would end at its first check.
        StopFirstScreenAnimation = false;
        StartSecondScreenAnimation = false;

        ShieldAnimation.timeScale = 1;
        SecondScreenVersusSprite.gameObject.SetActive(false);
        SecondScreenVersusSprite.transform.localScale = Vector3.one;

        // Stops any tween still running on the title, such as the shrink started in
        // OnDecreaseEnergyAnimationFinished, before its scale is reset.
        _panAnimation.StopITweenByGameObject(TitleScreen.gameObject, false);
        TitleScreen.localScale = Vector3.one;
        LabelTitle.text = Loc.VersusScreen_WaitingForOpponent;
        LabelTitle.alpha = 1;
        TitleScreen.gameObject.SetActive(true);

        TimeScreen.localScale = Vector3.one;
        TimeScreen.gameObject.SetActive(true);

        SecondScreenPlayerInfo.gameObject.SetActive(false);
        SecondScreenEnemyInfo.gameObject.SetActive(false);

        LeaveArenaButton.GetComponent<Collider>().enabled = true;
        LeaveArenaButton.gameObject.SetActive(true);

        FirstScreen.localPosition = Vector3.zero;
        FirstScreen.transform.localScale = Vector3.one;

        TransparentBackground.localPosition = Vector3.zero;

        transform.localScale = _versusScreenScale;

        // The enemy panel also takes the player panel's y, so both panels sit at the same height.
        SecondScreenPlayerInfo.localPosition = new Vector3(-_infoPanelsHorizontalInitialPosition, SecondScreenPlayerInfo.localPosition.y);
        SecondScreenEnemyInfo.localPosition = new Vector3(_infoPanelsHorizontalInitialPosition, SecondScreenPlayerInfo.localPosition.y);

        // A duel, which AssetsAreLoaded sets when the window had to be reopened, skips the waiting
        // phase.
        if (!IsDuelFight)
        {
            StartCoroutine(FirstScreenAnimationControl());
            StartCoroutine(LabelAlphaOperations());
            StartCoroutine(LabelTimeOperations());
        }
        else
        {
            StartCoroutine(SecondScreenAnimationControl());
        }
    }

    private IEnumerator FirstScreenAnimationControl()
    {
        // Waits one frame before the shield is shown and its loop is started.
        yield return null;

        ArmorAnimation.gameObject.SetActive(true);
        ShieldAnimation.gameObject.SetActive(true);
        _commonUiController.BackButton.gameObject.SetActive(false);

        ShieldAnimation.state.SetAnimation(1, ShieldShakeAnimationName, true);
        ShieldAnimation.timeScale = .6f;

        while (true)
        {
            // Checked on every fixed update; if the stop flag is set without the start flag, the
            // loop simply ends.
            if (StopFirstScreenAnimation)
            {
                if (StartSecondScreenAnimation)
                {
                    StartCoroutine(SecondScreenAnimationControl());
                }
                yield break;
            }
            yield return new WaitForFixedUpdate();
        }
    }

    private IEnumerator LabelAlphaOperations()
    {
        float duration = 1;
        float alpha = 1;
        while (!StartSecondScreenAnimation)
        {
            // PingPong makes lerp sweep from 0 to 1 and back every 2 seconds. At Time.time 1.25 it
            // is 0.75, so alpha is 0.3 + 0.7 × 0.75 = 0.825.
            var lerp = Mathf.PingPong(Time.time, duration)/duration;
            alpha = Mathf.Lerp(.3f, 1, lerp);
            LabelTitle.alpha = alpha;
            yield return new WaitForFixedUpdate();
        }
        yield return null;
    }

    private IEnumerator LabelTimeOperations()
    {
        int labelTime = 0;
        // Shows the seconds spent in the queue, formatted by GetTimeString and counted up by one
        // each second.
        while (!StartSecondScreenAnimation)
        {
            LabelTime.text = string.Format("{0}{1}", Loc.VersusScreen_TimeInQueue, LegendaryTeamUtils.GetTimeString(labelTime));
            yield return new WaitForSeconds(1);
            labelTime += 1;
        }
        yield return null;
    }

    private IEnumerator OpponentFound()
    {
        _log.Write("OPPONENT FOUND");

        LeaveArenaButton.gameObject.SetActive(false);
        LabelTitle.alpha = 1;
        LabelTitle.text = "OPPONENT FOUND";
        LegendaryTeam.Instance.AudioController.PlayGuiAudio(AudioClipVersusScreenSword, null);
        ShieldAnimation.timeScale = .6f;
        ShieldAnimation.state.SetAnimation(1, ShieldSwordAnimationName, false);
        var shieldSeconAnimationDuration = ShieldAnimation.skeleton.data.FindAnimation(ShieldSwordAnimationName).Duration;

        // Clears the stop flag so the first-phase loop keeps polling until
        // OnDecreaseEnergyAnimationFinished raises the start flag.
        StopFirstScreenAnimation = false;

        yield return new WaitForSeconds(shieldSeconAnimationDuration);
    }

    private IEnumerator SecondScreenAnimationControl()
    {
        StartSecondScreenAnimation = false;
        ArmorAnimation.gameObject.SetActive(false);
        LeaveArenaButton.gameObject.SetActive(false);
        TimeScreen.gameObject.SetActive(false);
        TitleScreen.gameObject.SetActive(false);
        ShieldAnimation.gameObject.SetActive(false);

        // Index i addresses the slot, avatar and level lists, so each list must hold at least as
        // many entries as HeroesOnParty. Avatar sprite names are "head-" plus the lower-cased
        // character type.
        for (int i = 0; i < LT.HeroesOnParty.Count; i++)
		{
			MyTeamCharacterSlots[i].gameObject.SetActive(true);
            Hero characterBehaviour = LT.HeroesOnParty[i];
            MyTeamAvatars[i].spriteName = string.Format("head-{0}", characterBehaviour.Character.CharacterType.ToString().ToLower());
		    MyTeamLevelPoints[i].text = string.Format("{0}", characterBehaviour.Level);

		    MyTeamInfos.PlayerName.text = LT.UserData.Name;
            MyTeamInfos.PlayerRank.text = LT.UserData.PvpData.Rank.ToString();
            MyTeamInfos.PlayerLeagueSprite.spriteName = string.Format("crystal{0}", LT.UserData.PvpData.League.ToString());
            // With 3 wins and 2 losses this reads "Won 3 of 5 fights".
            MyTeamInfos.PlayerStats.text = string.Format("Won {0} of {1} fights", LT.UserData.PvpData.WinCount, LT.UserData.PvpData.LossCount + LT.UserData.PvpData.WinCount);
		}

        int index = 0;
        // Enemies fill the slots in the order of the dictionary's Values, and the same rule on
        // list lengths applies.
        foreach (var characterBehaviour in LT.EnemyCharacters.Values)
        {
            OtherTeamCharacterSlots[index].gameObject.SetActive(true);
            OtherTeamAvatars[index].spriteName = string.Format("head-{0}", characterBehaviour.Character.CharacterType.ToString().ToLower());
            OtherTeamLevelPoints[index].text = string.Format("{0}", characterBehaviour.HeroInfos.Level);
            index++;

            OtherTeamInfos.PlayerName.text = LT.GameController.PvpEnemyName;
            OtherTeamInfos.PlayerRank.text = LT.GameController.EnemyUserPvpData.Rank.ToString();
            OtherTeamInfos.PlayerLeagueSprite.spriteName = string.Format("crystal{0}", LT.GameController.EnemyUserPvpData.League.ToString());
            OtherTeamInfos.PlayerStats.text = string.Format("Won {0} of {1} fights", LT.GameController.EnemyUserPvpData.WinCount, LT.GameController.EnemyUserPvpData.LossCount + LT.GameController.EnemyUserPvpData.WinCount);
        }

        MyTeamInfos.IsMyTeam = true;
        // _lt was set by the LT getter in Awake, so the field is non-null here.
        MyTeamInfos.UpdateAvatar(_lt.SocialControl.PanFB.UserId);

        OtherTeamInfos.IsMyTeam = false;
        OtherTeamInfos.UpdateAvatar(_lt.GameController.PvpEnemyPlatformUserID);

        // Grid repositioning is put off until after a fixed update, which follows the slot
        // activations above.
        LT.DoAfterFixedUpdate(() => { PlayerAvatarsGrid.repositionNow = true; });
        LT.DoAfterFixedUpdate(() => { EnemyAvatarsGrid.repositionNow = true; });

        yield return new WaitForSeconds(1);
        SecondScreenEnemyInfo.gameObject.SetActive(true);
        SecondScreenPlayerInfo.gameObject.SetActive(true);

        // Converts the combined local offset, the panel target plus 480, to a world point and uses
        // its x as the move amount. The amount is negated for the enemy panel, which starts at
        // +480, and kept positive for the player panel, which starts at -480.
        Vector3 difference = transform.TransformPoint(InfoPanelsHorizontalPosition + _infoPanelsHorizontalInitialPosition, 0, 0);
        _log.Error("InfoPanelsHorizontalPosition " + InfoPanelsHorizontalPosition + "        _infoPanelsHorizontalInitialPosition: " + _infoPanelsHorizontalInitialPosition);
        _log.Error("PlayerInfoLocation:  " + SecondScreenPlayerInfo.gameObject.transform.localPosition);
        _log.Error("EnemyInfoLocation:  " + SecondScreenEnemyInfo.gameObject.transform.localPosition);
        _log.Error("Difference:  " + difference.x);

        _panAnimation.MoveWindowFasterByAmount(SecondScreenEnemyInfo.gameObject, -difference.x, 0, 1, LeanTweenType.easeOutBounce, ScreenOperationsAfterAnimate.None);
        _panAnimation.MoveWindowFasterByAmount(SecondScreenPlayerInfo.gameObject, difference.x, 0, 1, LeanTweenType.easeOutBounce, ScreenOperationsAfterAnimate.None);

        SecondScreenVersusSprite.gameObject.SetActive(true);

        float lerp = 0;
        // Runs eleven steps with lerp at 0, 0.1 and so on up to about 1. Mathf.Lerp clamps t, so
        // the scale ends at 1 even if the float sum slightly exceeds 1.
        for (int i = 10; i >= 0; i--)
        {
            SecondScreenVersusSprite.transform.localScale = Vector3.one * Mathf.Lerp(VersusSpriteInitialScale, 1, lerp);
            lerp += .1f;

            yield return new WaitForFixedUpdate();
        }

        yield return new WaitForSeconds(3.5f);

        // Closes with no resource bars and no callback; VersusScreen_WindowClosed then raises the
        // finished event.
        CloseVersusScreen(VisibleResourceBars.None, null);
    }
    private void OnDecreaseEnergyAnimationFinished()
    {
        // Unsubscribes itself so that a later energy animation does not run this flow again.
        EnergyPanelController.DecreaseEnergyAnimationFinished -= OnDecreaseEnergyAnimationFinished;
        LeaveArenaButton.GetComponent<Collider>().enabled = false;
         // Shrinks the title to half scale, with Close as the operation after the animation.
         _panAnimation.ScaleWindowByGivenValue(TitleScreen.gameObject, _scaleCloseOfWindow, _speedCloseOfWindow, LeanTweenType.easeInOutBack, ScreenOperationsAfterAnimate.Close);
        // Without loaded assets, the screen is hidden at alpha 0 behind a loading panel until
        // AssetsAreLoaded runs.
        if (LT.CommonUIController.EnergyPanelController.IsAssetsLoaded)
        {
            LT.OpenWindow(LegendaryTeamWindows.Game, false);
            StartSecondScreenAnimation = true;
        }
        else
        {
            LT.LoadingController.ShowLoadingPanel(LoadingScreenTypes.Small, false, true);
            WindowController.Instance.SetVisibleResourceBars(VisibleResourceBars.None);
            GetComponent<UIPanel>().alpha = 0;
            LT.AssetBundleController.AssetsAreLoaded += AssetBundleController_AssetsAreLoaded;
        }
    }

    public void OpenVersusScreen()
    {
        // UseFakeScreenShot is turned off for this window and turned back on in
        // VersusScreen_WindowClosed.
        WindowController.Instance.UseFakeScreenShot = false;
        WindowController.Instance.OpenChildWindow(WindowIdentifiers.VersusScreen, true, false, VisibleResourceBars.Current);
    }

    public void CloseVersusScreen(VisibleResourceBars visibleResourceBars = VisibleResourceBars.Automatic, Action actionToInvoke = null)
    {
        // Subscribes before closing so the close notification is caught; the handler removes
        // itself.
        WindowController.WindowClosed += VersusScreen_WindowClosed;
        WindowController.Instance.CloseChildWindow(WindowIdentifiers.VersusScreen, visibleResourceBars, actionToInvoke);
    }

    public void AssetBundleController_AssetsAreLoaded()
    {
        // If the window is closed, it is reopened as a duel, and this method runs again from
        // VersusScreen_WindowOpened. Only that second pass restores alpha, unsubscribes from
        // AssetsAreLoaded and starts the second phase.
        if (!WindowController.Instance.IsWindowOpened(WindowIdentifiers.VersusScreen))
        {
            WindowController.WindowOpened += VersusScreen_WindowOpened;
            IsDuelFight = true;
            OpenVersusScreen();
            return;
        }

        GetComponent<UIPanel>().alpha = 1;
        LT.AssetBundleController.AssetsAreLoaded -= AssetBundleController_AssetsAreLoaded;
        LT.OpenWindow(LegendaryTeamWindows.Game, false);
        StartSecondScreenAnimation = true;
    }

    private void VersusScreen_WindowOpened(WindowData window)
    {
        // Other windows are ignored, and the handler stays subscribed until the versus window
        // opens.
        if (window.WindowIdentifier != WindowIdentifiers.VersusScreen)
        {
            return;
        }

        WindowController.WindowOpened -= VersusScreen_WindowOpened;
        AssetBundleController_AssetsAreLoaded();
    }

    private void VersusScreen_WindowClosed(WindowData window)
    {
        if (window.WindowIdentifier != WindowIdentifiers.VersusScreen)
        {
            return;
        }

        WindowController.WindowClosed -= VersusScreen_WindowClosed;
        WindowController.Instance.UseFakeScreenShot = true;

        if (VersusScreenAnimationFinished != null)
        {
            VersusScreenAnimationFinished();
        }
    }
    #endregion

    #region Debug

    public AudioClip AudioClipVersusScreenSword;

    #endregion
}
