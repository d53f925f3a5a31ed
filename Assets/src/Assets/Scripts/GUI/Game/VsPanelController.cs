/*
 * Runs the PvP arena header panel: when a game cycle starts it slides the panel down and starts a
 * one-second countdown from the server's total battle time. At a server-set second it multiplies
 * the damage of every character on both teams. When the countdown reaches zero it shows a time-up
 * message, pauses, and 1.5 seconds later ends the game. My team wins if its panel health is at
 * least the opponent's. Both game-cycle handlers are attached in OnEnable and each detaches itself
 * on first call, so every enable handles at most one start and one end. The class also offers
 * helpers that pick the highest-level hero of a side and sum a team's current health, showing "KO"
 * once the opponent total reaches zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General.CharacterData;

namespace Assets.Scripts.GUI.Game
{
    public class VsPanelController : UnityEngine.MonoBehaviour
    {
        public MyTeamArenaPanel MyTeamArenaPanel;
        public OpponentTeamArenaPanel OpponentTeamArenaPanel;

        public UILabel CooldownLabel;
        public UnityEngine.GameObject TimeIsUp;

        public UnityEngine.GameObject GreenHealthBarBg;
        public UnityEngine.GameObject YellowHealthBarBg;

        /// <summary>
        /// Local y the panel is reset to on each enable; _lastPosition is the y it eases to when
        /// the cycle starts.
        /// </summary>
        private readonly float _initialPosition = 430;
        private readonly float _lastPosition = 323;

        /// <summary>
        /// Remaining battle seconds: reset in OnEnable, lowered by one each second by the countdown
        /// coroutine, and mirrored in CooldownLabel.
        /// </summary>
        private int _pvpTimer;

        private HUDText _arenaInformationText;

        private void OnEnable()
        {
            // Resetting the position here lets every enable replay the slide-in from the top.
            transform.localPosition = new UnityEngine.Vector3(0, _initialPosition);

            _pvpTimer = LegendaryTeam.Instance.GameServerConstants.PvPTotalBattleTime;

            LegendaryTeam.Instance.GameController.GameCycleStarted += GameController_OnGameCycleStarted;
            LegendaryTeam.Instance.GameController.GameCycleEnded += GameController_OnGameCycleEnded;
            CooldownLabel.text = _pvpTimer.ToString();
            // This HUDText on TimeIsUp shows the KO, double-damage and time-up messages.
            _arenaInformationText = TimeIsUp.GetComponent<HUDText>();
        }

        private void OnDisable()
        {
            // The coroutine was started by name, and Unity can only stop name-started coroutines
            // by the same name.
            StopCoroutine("CalculateBattleTimeCoroutine");
            LegendaryTeam.Instance.GameController.GameCycleStarted -= GameController_OnGameCycleStarted;
            LegendaryTeam.Instance.GameController.GameCycleEnded -= GameController_OnGameCycleEnded;
        }

        #region Event handling methods

        private void GameController_OnGameCycleStarted(bool b, List<CharacterBehaviour> characterBehaviours)
        {
            // Detaching here keeps a later cycle start from replaying the tween or starting a
            // second countdown.
            LegendaryTeam.Instance.GameController.GameCycleStarted -= GameController_OnGameCycleStarted;

            // The health bar backgrounds are visible only for the 0.6 second slide and are hidden
            // again in the completion callback.
            GreenHealthBarBg.SetActive(true);
            YellowHealthBarBg.SetActive(true);


            LeanTween.moveLocal(gameObject, new UnityEngine.Vector2(0, _lastPosition), .6f).setEase(LeanTweenType.easeOutBack).setOnComplete(
                () =>
                {
                    GreenHealthBarBg.SetActive(false);
                    YellowHealthBarBg.SetActive(false);
                });

            // Started by string so that OnDisable and the cycle-end handler can stop it by that
            // name.
            StartCoroutine("CalculateBattleTimeCoroutine");
        }

        private void GameController_OnGameCycleEnded(bool b)
        {
            LegendaryTeam.Instance.GameController.GameCycleEnded -= GameController_OnGameCycleEnded;
            StopCoroutine("CalculateBattleTimeCoroutine");
        }

        #endregion

        /// <summary>
        /// Copies one side's heroes, sorts them by descending level and returns the first one's
        /// CharacterType. CharacterTypes.Number is returned when that side's dictionary is null.
        /// List.Sort is unstable, so among heroes of equal top level the one returned is not fixed.
        /// </summary>
        public CharacterTypes FindAndReturnHighestLevelHero(bool isMyTeam)
        {
            List<Hero> tempHeroes = new List<Hero>();

            if (isMyTeam == true)
            {
                if (LegendaryTeam.Instance.Heroes == null) return CharacterTypes.Number;

                tempHeroes = LegendaryTeam.Instance.Heroes.Values.ToList();
                SortHeroes(tempHeroes);
                return tempHeroes[0].Character.CharacterType;
            }

            if (LegendaryTeam.Instance.EnemyCharacters == null) return CharacterTypes.Number;

            // Enemy entries carry their Hero in HeroInfos, so it is projected out and both
            // branches sort the same type.
            tempHeroes.AddRange(LegendaryTeam.Instance.EnemyCharacters.Values.Select(hero => hero.HeroInfos));

            SortHeroes(tempHeroes);
            return tempHeroes[0].Character.CharacterType;
        }

        public void SortHeroes(List<Hero> tempHeroes)
        {
            tempHeroes.Sort(SortHeroesByLevel);
        }

        /// <summary>
        /// Descending comparer: the higher level returns -1 and sorts first. For levels 3 and 7,
        /// (3,7) returns 1, so the level 7 hero comes first.
        /// </summary>
        public int SortHeroesByLevel(Hero x, Hero y)
        {
            if (x.Level > y.Level)
            {
                return -1;
            }

            if (x.Level == y.Level)
            {
                return 0;
            }

            return 1;
        }

        public float CalculateTotalHeroHealth(bool isMyTeam)
        {
            float enemyTeamTotalHealth = 0;

            // HP is calculated only for other team because that team should die first. Since the player will always play with only one Hero, my team's HP is always calculated.
            if (isMyTeam == false)
            {
                enemyTeamTotalHealth = LegendaryTeam.Instance.GameController.OtherTeam.Sum(character => character.CurrentHealth);
            }

            // The isVisible check adds "KO" only once while the text is still showing. The scale
            // of 2 enlarges it, and the other messages reset the scale to one.
            if (isMyTeam == false && enemyTeamTotalHealth <= 0f && _arenaInformationText.isVisible == false)
            {
                _arenaInformationText.Add("KO", UnityEngine.Color.red, 0f);

                TimeIsUp.transform.localScale = new UnityEngine.Vector3(2f, 2f, 2f);
            }

            return isMyTeam ? LegendaryTeam.Instance.GameController.MyTeam.Sum(character => character.CurrentHealth) : enemyTeamTotalHealth;
        }

        private IEnumerator CalculateBattleTimeCoroutine()
        {
            // Resets the colour at each start, because reaching double damage turns the label red.
            CooldownLabel.color = LegendaryTeamUtils.ColorWhite;

            // With a total of 90 and a double-damage time of 30, the label turns red and damage is
            // multiplied after 60 ticks, and the loop ends after 90. The equality check fires once
            // per countdown. It never fires when the double-damage time is at or above the
            // starting value, because the timer is lowered before the check.
            while (_pvpTimer > 0)
            {
                yield return new UnityEngine.WaitForSeconds(1f);

                _pvpTimer--;

                if (_pvpTimer == LegendaryTeam.Instance.GameServerConstants.PvPStartDoubleDamageTime)
                {
                    CooldownLabel.color = LegendaryTeamUtils.ColorRed;

                    ActivateDoubleDamage();
                }

                CooldownLabel.text = _pvpTimer.ToString();
            }

            // Undoes the scale of 2 a KO message may have set.
            TimeIsUp.transform.localScale = UnityEngine.Vector3.one;

            _arenaInformationText.Add(Loc.Pvp_TimeIsUp, UnityEngine.Color.red, 0f);

            // Pauses at once. FinishGame then waits 1.5 seconds, resumes, and reports the result.
            LegendaryTeam.Instance.GameController.PauseWithoutScreen();

            FinishGame();
        }

        public void FinishGame()
        {
            LegendaryTeam.Instance.DoAfterGivenTime(1.5f, () =>
            {
                LegendaryTeam.Instance.GameController.ResumeGame(false);
                // A health tie counts as a win for my team because the comparison is >=.
                LegendaryTeam.Instance.GameController.FinishGame(MyTeamArenaPanel.Health.value >= OpponentTeamArenaPanel.Health.value);
            });
        }

        public void ActivateDoubleDamage()
        {
            TimeIsUp.transform.localScale = UnityEngine.Vector3.one;

            _arenaInformationText.Add(Loc.Pvp_DoubleDamage, UnityEngine.Color.red, 0f);

            // Multiplies both current damage bounds of every character on both teams by the server
            // multiplier. With a multiplier of 2, a 10–15 range becomes 20–30. A second call would
            // compound.
            foreach (var t in LegendaryTeam.Instance.GameController.MyTeam)
            {
                t.CurrentMaxDamage *= LegendaryTeam.Instance.GameServerConstants.PvPDoubleDamageMultiplier;
                t.CurrentMinDamage *= LegendaryTeam.Instance.GameServerConstants.PvPDoubleDamageMultiplier;
            }

            foreach (CharacterBehaviour t in LegendaryTeam.Instance.GameController.OtherTeam)
            {
                t.CurrentMaxDamage *= LegendaryTeam.Instance.GameServerConstants.PvPDoubleDamageMultiplier;
                t.CurrentMinDamage *= LegendaryTeam.Instance.GameServerConstants.PvPDoubleDamageMultiplier;
            }
        }

    }
}
