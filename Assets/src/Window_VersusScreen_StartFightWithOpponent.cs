/*
 * Second versus-screen panel, shown once an opponent is found. On enable it parks both info panels
 * 480 units off to each side. A coroutine then fills up to four slots per team with head sprites
 * and levels, sets league, name, rank and win stats, places the avatars and re-lays out the grids.
 * After a second it slides the panels to the border markers, shrinks the versus sprite from 5x to
 * 1x over fixed updates and waits 3.5 seconds. Finally it closes the versus window; the close
 * callback hides the sprite and raises VersusScreenAnimationFinished.
 */
using Assets.Scripts.GUI.Window;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Window_VersusScreen_StartFightWithOpponent : VersusScreen
{
    public Transform LeftBorderTransform;
    public Transform RightBorderTransform;
    public UnityEngine.Transform SecondScreenEnemyInfo;
    public UnityEngine.Transform SecondScreenPlayerInfo;
    
    public Window_VersusScreen_PlayerInfos MyTeamInfos;
    public Window_VersusScreen_PlayerInfos OtherTeamInfos;

    /// <summary>
    /// Starting scale of the versus sprite, which is lerped down to 1.
    /// </summary>
    const float VersusSpriteInitialScale = 5f;
    public UISprite SecondScreenVersusSprite;

    public UIGrid PlayerAvatarsGrid;
    public UIGrid EnemyAvatarsGrid;
    public List<Transform> MyTeamCharacterSlots;
    public List<Transform> OtherTeamCharacterSlots;
    public List<UISprite> MyTeamAvatars;
    public List<UISprite> OtherTeamAvatars;
    public List<UILabel> MyTeamLevelPoints;
    public List<UILabel> OtherTeamLevelPoints;

    /// <summary>
    /// Player panel starts at -480 and enemy panel at +480 on x.
    /// </summary>
    private float _infoPanelsHorizontalInitialPosition = 480;

    void OnEnable()
    {
        InitializeVariables();
    }

    private void InitializeVariables()
    {
        SecondScreenPlayerInfo.localPosition = new Vector3(-_infoPanelsHorizontalInitialPosition, SecondScreenPlayerInfo.localPosition.y);
        // Both panels take the player panel's y, so they start at the same height.
        SecondScreenEnemyInfo.localPosition = new Vector3(_infoPanelsHorizontalInitialPosition, SecondScreenPlayerInfo.localPosition.y);
        StartCoroutine(SecondScreenAnimationControl());
    }

    private IEnumerator SecondScreenAnimationControl()
    {
        // Each side has four slots; with fewer heroes, slots from index 3 down to Count are
        // hidden. Example: 2 heroes hides slots 3 and 2, and slots 0 and 1 are shown below.
        if (LT.HeroesOnParty.Count < 4)
        {
            for (int i = 3; i > LT.HeroesOnParty.Count - 1; i--)
            {
                MyTeamCharacterSlots[i].gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < LT.HeroesOnParty.Count; i++)
        {
            MyTeamCharacterSlots[i].gameObject.SetActive(true);
            var characterBehaviour = LT.HeroesOnParty[i];
            // The sprite name is "head-" plus the lower-cased character type name.
            string headSpriteStr = characterBehaviour.Character.CharacterType.ToString().ToLower();
            MyTeamAvatars[i].spriteName = string.Format("head-{0}", headSpriteStr);
            MyTeamLevelPoints[i].text = string.Format("{0}", characterBehaviour.Level);

            // The same user data is written on every pass; with an empty party these labels are
            // not updated.
            string leagueSpriteStr = LT.UserData.PvpData.League.ToString();
            MyTeamInfos.PlayerLeagueSprite.spriteName = string.Format("crystal{0}", leagueSpriteStr);
            MyTeamInfos.PlayerName.text = LT.UserData.Name;
            MyTeamInfos.PlayerRank.text = LT.UserData.PvpData.Rank.ToString();
            // Stats get wins and total games. Example: 6 wins and 4 losses pass 6 and 10.
            MyTeamInfos.PlayerStats.text = string.Format(Loc.Pvp_VersusScreen_BattleInfo, LT.UserData.PvpData.WinCount, LT.UserData.PvpData.LossCount + LT.UserData.PvpData.WinCount);
        }

        
        if (LT.EnemyCharacters.Values.Count < 4)
        {
            for (int i = 3; i > LT.EnemyCharacters.Values.Count - 1; i--)
            {
                OtherTeamCharacterSlots[i].gameObject.SetActive(false);
            }
        }

        // A separate counter picks the slot because Values is enumerated, not indexed.
        int index = 0;
        foreach (var characterBehaviour in LT.EnemyCharacters.Values)
        {
            OtherTeamCharacterSlots[index].gameObject.SetActive(true);
            string headSpriteStr = characterBehaviour.Character.CharacterType.ToString().ToLower();
            OtherTeamAvatars[index].spriteName = string.Format("head-{0}", headSpriteStr);
            OtherTeamLevelPoints[index].text = string.Format("{0}", characterBehaviour.HeroInfos.Level);

            string leagueSpriteStr = LT.GameController.EnemyUserPvpData.League.ToString();
            OtherTeamInfos.PlayerLeagueSprite.spriteName = string.Format("crystal{0}", leagueSpriteStr);
            OtherTeamInfos.PlayerName.text = LT.GameController.PvpEnemyName;
            OtherTeamInfos.PlayerRank.text = LT.GameController.EnemyUserPvpData.Rank.ToString();
            OtherTeamInfos.PlayerStats.text = string.Format(Loc.Pvp_VersusScreen_BattleInfo, LT.GameController.EnemyUserPvpData.WinCount,
                LT.GameController.EnemyUserPvpData.LossCount + LT.GameController.EnemyUserPvpData.WinCount);
            index++;
        }

        // IsMyTeam is set before UpdateAvatar, since it chooses which hero list is searched for
        // the highest level.
        MyTeamInfos.IsMyTeam = true;
        MyTeamInfos.UpdateAvatar(LT.SocialControl.FacebookUserID);
        OtherTeamInfos.IsMyTeam = false;
        OtherTeamInfos.UpdateAvatar(LT.GameController.PvpEnemyPlatformUserID);

        // Grid repositioning is deferred past a fixed update, after the slot activations above.
        LT.DoAfterFixedUpdate(() => PlayerAvatarsGrid.repositionNow = true);
        LT.DoAfterFixedUpdate(() => EnemyAvatarsGrid.repositionNow = true);

        yield return new WaitForSeconds(1.0f);

        SecondScreenEnemyInfo.gameObject.SetActive(true);
        SecondScreenPlayerInfo.gameObject.SetActive(true);

        // The target x is the right border marker's position expressed in OtherTeamInfos' local
        // space.
        PanAnimation.MoveLocalX(SecondScreenEnemyInfo.gameObject, SecondScreenEnemyInfo.transform.localPosition
                , OtherTeamInfos.transform.InverseTransformPoint(RightBorderTransform.position).x
                , 1.0f, 1.0f, LeanTweenType.easeOutBounce, 0f, ScreenOperationsAfterAnimate.None);

        PanAnimation.MoveLocalX(SecondScreenPlayerInfo.gameObject, SecondScreenPlayerInfo.transform.localPosition
                , MyTeamInfos.transform.InverseTransformPoint(LeftBorderTransform.position).x
                , 1.0f, 1.0f, LeanTweenType.easeOutBounce, 0f, ScreenOperationsAfterAnimate.None);
        
        SecondScreenVersusSprite.gameObject.SetActive(true);

        //Scale animation of the sword
        float lerp = 0.0f;
        // Eleven fixed-update steps with lerp 0, 0.1 … about 1 give scales 5, 4.6 … about 1; for
        // example, lerp 0.5 gives 3.
        for (int i = 10; i >= 0; i--)
        {
            SecondScreenVersusSprite.transform.localScale = Vector3.one * Mathf.Lerp(VersusSpriteInitialScale, 1, lerp);
            lerp += 0.1f;

            yield return new WaitForFixedUpdate();
        }

        yield return new WaitForSeconds(3.5f);

        // Closes with no resource bars visible; the callback hides the sprite and raises the
        // finished event.
        CloseVersusScreen(VisibleResourceBars.None, () =>
            {
                SecondScreenVersusSprite.gameObject.SetActive(false);
                FireVersusScreenAnimationFinished();
            }
        );
    }
}
