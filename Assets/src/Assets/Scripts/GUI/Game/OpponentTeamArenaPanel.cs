/*
 * Arena panel for the PvP opponent, showing the avatar from the enemy platform user ID, the
 * upper-cased enemy name and a health bar. The starting health total is not read on enable but on
 * the first GameCycleStarted after it. The handler unsubscribes itself, so later cycles do not
 * reset that figure. RefreshHealth divides the current opposing total by it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.GUI.Game
{
    public class OpponentTeamArenaPanel :MonoBehaviour{

        #region Members and Variables

        public UILabel PlayerName;
        public UITexture FBProfileTexture;
        public UISprite CharacterProfileTexture;
        public UIProgressBar Health;

        private LegendaryTeam _lt;
        public LegendaryTeam LT { get { return _lt ?? (_lt = LegendaryTeam.Instance); } }

        private float _initialHealth;

        #endregion

        #region Events and Delegates

        void OnEnable()
        {
            LT.CommonUIController.AvatarController.PlaceAvatar(LT.GameController.PvpEnemyPlatformUserID, FBProfileTexture,
                                                           LT.GameController.VsPanelController.FindAndReturnHighestLevelHero(false),
                                                           CharacterProfileTexture, false);
            PlayerName.color = LegendaryTeamUtils.ColorWhite;
            PlayerName.text = LT.GameController.PvpEnemyName.ToUpper();
            Health.value = 1;

            // Subscribed on every enable; the handler removes itself after one call.
            LT.GameController.GameCycleStarted += GameController_OnGameCycleStarted;
        }

        private void GameController_OnGameCycleStarted(bool b, List<CharacterBehaviour> characterBehaviours)
        {
            LT.GameController.GameCycleStarted -= GameController_OnGameCycleStarted;
            _initialHealth = LT.GameController.VsPanelController.CalculateTotalHeroHealth(false);
        }

        public void RefreshHealth()
        {
            // An empty OtherTeam leaves the bar at its last value.
            if (LT.GameController.OtherTeam.Count == 0)
            {
                return;
            }

            // For example, 200 current health of a starting 800 gives 0.25.
            Health.value = LT.GameController.VsPanelController.CalculateTotalHeroHealth(false)/_initialHealth;
        }

        #endregion
    }
}
