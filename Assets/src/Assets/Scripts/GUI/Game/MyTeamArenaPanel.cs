/*
 * Shows the local player's avatar, upper-cased name and a health bar on the arena screen. OnEnable
 * fills the panel and records the team's total hero health. RefreshHealth then sets the bar to the
 * current total divided by that recorded total.
 */
using UnityEngine;

namespace Assets.Scripts.GUI.Game
{
    public class MyTeamArenaPanel :MonoBehaviour{

        #region Members and Variables

        public UILabel PlayerName;
        public UITexture FBProfileTexture;
        public UISprite CharacterProfileTexture;
        public UIProgressBar Health;

        private LegendaryTeam _lt;
        /// <summary>
        /// Resolves LegendaryTeam.Instance on first use and reuses it after that.
        /// </summary>
        public LegendaryTeam LT { get { return _lt ?? (_lt = LegendaryTeam.Instance); } }

        private float _initialHealth;

        #endregion

        #region Events and Delegates

        void OnEnable()
        {
            LT.CommonUIController.AvatarController.PlaceAvatar(LT.SocialControl.FacebookUserID, FBProfileTexture,
                                                           LT.GameController.VsPanelController.FindAndReturnHighestLevelHero(true),
                                                           CharacterProfileTexture, false);
            PlayerName.color = LegendaryTeamUtils.ColorWhite;
            PlayerName.text = LT.UserData.Name.ToUpper();
            Health.value = 1;
            _initialHealth = LT.GameController.VsPanelController.CalculateTotalHeroHealth(true);
        }

        public void RefreshHealth()
        {
            // With no heroes left in MyTeam the bar keeps its last value.
            if (LT.GameController.MyTeam.Count == 0)
            {
                return;
            }

            // For example, 450 current health of an initial 600 gives 0.75.
            Health.value =
                LT.GameController.VsPanelController.CalculateTotalHeroHealth(true) / _initialHealth;
        }

        #endregion
    }
}
