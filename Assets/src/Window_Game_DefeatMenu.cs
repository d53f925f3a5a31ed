/*
 * Builds the defeat screen. On enable it hides all five buttons, plays the defeat clip and picks a
 * layout by battle mode. Online and Ai go to the duel or online variant depending on GameIsDuel,
 * and Offline goes to the offline variant. Each variant sets the music volume to 1 and starts a
 * coroutine. The coroutine plays an intro Spine animation on track 1, waits its full duration,
 * then shows and places the buttons. The online and duel variants raise
 * FireEndStageAnimationsCompleted(false) right after starting their coroutine. The offline
 * coroutine raises it only after its buttons appear.
 */
using System.Collections;
using UnityEngine;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.CharacterData;

public class Window_Game_DefeatMenu : MonoBehaviour
{
    public SkeletonAnimation SpineAnimation;

    public Transform FindNewMatchButton;
    public Transform TryAgainButton;
    public Transform MainMenuButton;
    public Transform OpponentProfileButton;
    public Transform GetStrongerButton;
    public UILabel OnlineDefeatStreakLabel;
    public UILabel OnlineRankLabel;
    public Transform OnlineRankPanel;
    public UILabel DefeatLabel;
    public AudioClip AudioClipDefeat;

    private AudioSource _generalAudioSource;

    private void Awake()
    {
        // The defeat clip plays on the game controller's background music source cached here,
        // whose volume each variant then sets to 1.
        _generalAudioSource = LegendaryTeam.Instance.GameController.BackgroundMusicAudioSource;
    }

    private void OnEnable()
    {
        FindNewMatchButton.gameObject.SetActive(false);
        TryAgainButton.gameObject.SetActive(false);
        MainMenuButton.gameObject.SetActive(false);
        OpponentProfileButton.gameObject.SetActive(false);
        GetStrongerButton.gameObject.SetActive(false);

        LegendaryTeamUtils.PlayAudio(_generalAudioSource, AudioClipDefeat, true, true);

        switch (LegendaryTeam.Instance.Game.CurrentBattleMode)
        {
            case BattleModes.Online:
            case BattleModes.Ai:
                if (LegendaryTeam.Instance.GameController.GameIsDuel)
                {
                    InitializDuelDefeatScreen();
                }
                else
                {
                    InitializeOnlineDefeatScreen();
                }

                break;
            case BattleModes.Offline:
                InitializeOfflineDefeatScreen();
                break;
        }
    }

    private void InitializeOnlineDefeatScreen()
    {
        LegendaryTeam.Instance.GameController.BackgroundMusicAudioSource.volume = 1f;

        // The streak label appears only after more than two straight losses, that is from the
        // third loss on.
        OnlineDefeatStreakLabel.gameObject.SetActive(LegendaryTeam.Instance.UserData.PvpData.ConsecutiveLossCount > 2);
        // Hidden here and revealed by FirstAnimOnlineCoroutine once the intro animation ends.
        OnlineRankPanel.gameObject.SetActive(false);
        OnlineRankLabel.text = LegendaryTeam.Instance.UserData.PvpData.Rank.ToString();
        // The sprite name is built from the league number, so league 2 gives "crystal2".
        OnlineRankPanel.GetComponent<UISprite>().spriteName = string.Format("crystal{0}", LegendaryTeam.Instance.UserData.PvpData.League);
        // Returning to the setup pose makes the intro start from a clean pose each time the menu
        // reopens.
        SpineAnimation.skeleton.SetToSetupPose();
        StartCoroutine(FirstAnimOnlineCoroutine());

        // Raised immediately, without waiting for the coroutine's buttons.
        LegendaryTeam.Instance.Game.FireEndStageAnimationsCompleted(false);
    }

    private void InitializeOfflineDefeatScreen()
    {
        LegendaryTeam.Instance.GameController.BackgroundMusicAudioSource.volume = 1f;

        OnlineRankLabel.gameObject.SetActive(false);
        OnlineRankPanel.gameObject.SetActive(false);

        StartCoroutine(FirstAnimOfflineCoroutine());
    }

    private void InitializDuelDefeatScreen()
    {
        LegendaryTeam.Instance.GameController.BackgroundMusicAudioSource.volume = 1f;
        SpineAnimation.skeleton.SetToSetupPose();
        StartCoroutine(FirstAnimDuelCoroutine());

        OnlineRankLabel.gameObject.SetActive(false);
        OnlineRankPanel.gameObject.SetActive(false);

        LegendaryTeam.Instance.Game.FireEndStageAnimationsCompleted(false);
    }

    #region Coroutines

    private IEnumerator FirstAnimOnlineCoroutine()
    {
        // The wait matches the intro animation's length, so the looping animation starts exactly
        // when it ends.
        float duration = SpineAnimation.skeleton.data.FindAnimation("animation5").Duration;
        SpineAnimation.state.SetAnimation(1, "animation5", false);
        yield return new WaitForSeconds(duration);
        OnlineRankPanel.gameObject.SetActive(true);

        float lerp = 0f;
        // Runs 11 steps, one per fixed update. t goes 0, 0.1, … to about 1, so the rank panel
        // shrinks from 20 times size to about 1. Mathf.Lerp clamps t to [0,1].
        for (int i = 10; i >= 0; i--)
        {
            OnlineRankPanel.transform.localScale = Vector3.one * Mathf.Lerp(20f, 1f, lerp);
            lerp += .1f;
            yield return new WaitForFixedUpdate();
        }

        OnlineRankLabel.gameObject.SetActive(true);

        SpineAnimation.state.SetAnimation(1, "animation3", true);

        // Lays out three buttons on y -215 at x -245, 0 and 245. Find-new-match and
        // opponent-profile are sized 230 by 80, and try-again stays hidden.
        FindNewMatchButton.gameObject.SetActive(true);
        FindNewMatchButton.GetComponent<UISprite>().SetDimensions(230, 80);
        FindNewMatchButton.transform.localPosition = new Vector3(-245, -215, 0f);
        MainMenuButton.transform.localPosition = new Vector3(0, -215, 0f);
        MainMenuButton.gameObject.SetActive(true);
        TryAgainButton.gameObject.SetActive(false);

        FindNewMatchButton.gameObject.SetActive(true);

        OpponentProfileButton.gameObject.SetActive(true);
        OpponentProfileButton.GetComponent<UISprite>().SetDimensions(230, 80);
        OpponentProfileButton.transform.localPosition = new Vector3(245, -215, 0f);

        GetStrongerButton.gameObject.SetActive(true);
    }

    private IEnumerator FirstAnimDuelCoroutine()
    {
        float duration = SpineAnimation.skeleton.data.FindAnimation("animation2").Duration;
        SpineAnimation.state.SetAnimation(1, "animation2", false);
        yield return new WaitForSeconds(duration);
        SpineAnimation.state.SetAnimation(1, "animation4", true);

        // Duel layout: try-again on the left, main menu in the centre and opponent profile on the
        // right, the side buttons sized 230 by 80.
        MainMenuButton.transform.localPosition = new Vector3(0, -215, 0f);
        MainMenuButton.gameObject.SetActive(true);
        TryAgainButton.transform.localPosition = new Vector3(-245, -215, 0f);
        TryAgainButton.GetComponent<UISprite>().SetDimensions(230, 80);
        TryAgainButton.gameObject.SetActive(true);

        OpponentProfileButton.transform.localPosition = new Vector3(245, -215, 0f);
        OpponentProfileButton.GetComponent<UISprite>().SetDimensions(230, 80);
        OpponentProfileButton.gameObject.SetActive(true);

        GetStrongerButton.gameObject.SetActive(true);
    }

    private IEnumerator FirstAnimOfflineCoroutine()
    {
        float duration = SpineAnimation.skeleton.data.FindAnimation("animation2").Duration;
        SpineAnimation.state.SetAnimation(1, "animation2", false);
        yield return new WaitForSeconds(duration);
        SpineAnimation.state.SetAnimation(1, "animation4", true);

        // In the BossFight tutorial step after two or more defeats, try-again is withheld and main
        // menu is shown alone in the centre.
        if (LegendaryTeam.Instance.CurrentTutorialStep == TutorialSteps.BossFight && LegendaryTeam.Instance.TutorialController.BossFightDefeatCount >= 2)
        {
            TryAgainButton.gameObject.SetActive(false);
            MainMenuButton.gameObject.SetActive(true);
            MainMenuButton.transform.localPosition = new Vector3(0, -215, 0f);
        }

        else
        {
            MainMenuButton.gameObject.SetActive(true);
            TryAgainButton.gameObject.SetActive(true);
            // Past TargetEnemy, the two buttons sit side by side at x ±110 with try-again sized
            // 200 wide. In earlier steps only main menu is moved, to x 117.
            if (LegendaryTeam.Instance.CurrentTutorialStep > TutorialSteps.TargetEnemy)
            {
                MainMenuButton.transform.localPosition = new Vector3(110, -215, 0f);
                TryAgainButton.GetComponent<UISprite>().SetDimensions(200, 80);
                TryAgainButton.transform.localPosition = new Vector3(-110, -215, 0f);
            }
            else
            {
                MainMenuButton.transform.localPosition = new Vector3(117, -215, 0f);
            }
        }

        // The get-stronger button is offered only after the TargetEnemy tutorial step.
        if (LegendaryTeam.Instance.CurrentTutorialStep > TutorialSteps.TargetEnemy)
        {
            GetStrongerButton.gameObject.SetActive(true);
        }

        // Unlike the other variants, offline raises this only after its buttons are in place.
        LegendaryTeam.Instance.Game.FireEndStageAnimationsCompleted(false);
    }

    #endregion
}
