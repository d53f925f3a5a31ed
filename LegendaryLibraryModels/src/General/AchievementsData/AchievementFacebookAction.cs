/*
 * A plain data holder for an achievement action: the character type and level, the enemy kill type
 * and race, a progress sub type and open-graph object info. It has no serialization or other
 * behaviour.
 */
namespace LegendaryLibrary.Models.General.AchievementsData {
    public class AchievementFacebookAction {
        #region Constructors

        public AchievementFacebookAction() {
        }

        #endregion Constructors

        #region Properties

        public LegendaryLibrary.Models.General.CharacterData.CharacterTypes CharacterType { get; set; }

        public int CharacterLevel { get; set; }

        public EnemyKillType EnemyKillType { get; set; }

        public CharacterData.Enemy.AIRaces EnemyRace { get; set; }

        /// <summary>
        /// This field backs a property that can only be written.
        /// </summary>
        private ProgressAchievementSubType progressAchievementSubType;

        /// <summary>
        /// The property has only a setter, so code outside the class can assign the sub type but
        /// cannot read it back.
        /// </summary>
        public ProgressAchievementSubType ProgressAchievementSubType {
            set { this.progressAchievementSubType = value; }
        }

        public OpenGraphObjectInfo OpenGraphObjectInfo { get; set; }

        private int score;
        #endregion Properties

        #region Fields
        #endregion Fields
    }
}
