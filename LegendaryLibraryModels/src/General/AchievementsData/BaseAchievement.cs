/*
 * Achievement definitions are turned into bytes and back field by field, with no markers between
 * fields, so the writer and reader here must list the same fields in the same order and widths.
 * The dictionary helpers wrap each achievement in an entry of key string, type byte and body. On
 * reading, that type byte picks which concrete constructor receives the stream, and that
 * constructor then consumes the body.
 */
using LegendaryLibrary.Models.General.SocialData;
using System;
using System.Collections.Generic;

namespace LegendaryLibrary.Models.General.AchievementsData
{
    /// <summary>
    /// Common fields for achievement definitions. Subclasses override Serialize and Deserialize,
    /// and the type byte written by SerializeDictionary decides which subclass is built on read.
    /// </summary>
    public abstract class BaseAchievement
    {
        #region Constructors

        /// <summary>
        /// Protected, so instances come only from subclasses. Properties start at their type
        /// defaults until set or read from a stream.
        /// </summary>
        protected BaseAchievement()
        {
        }

        #endregion Constructors

        #region Properties

        public string AchievementDesc { get; set; }

        public string AchievementID { get; set; }

        public string AchievementName { get; set; }

        public int AchievementPoint { get; set; }

        public AchievementType AchievementType { get; set; }

        public bool IsOGSIntegrated { get; set; }

        public bool IsOpenGraphIntegrated { get; set; }

        public int Order { get; set; }

        public string RequiredAchievementID { get; set; }

        public int RewardAmount { get; set; }

        public GiftTypes RewardType { get; set; }

        public int StableProgress { get; set; }

        public OpenGraphObjectInfo OpenGraphObjectInfo { get; set; }

        #endregion Properties

        #region Methods
        public string GameCenterID { get; set; }
        public string GooglePlayGameServiceID { get; set; }

        /// <summary>
        /// The type is written inside the body as well, so a dictionary entry holds it twice: once
        /// as the selector and once as part of the base fields.
        /// </summary>
        public virtual byte[] Serialize() {
            var bs = new ByteStream();
            // Description, id and name use the plain string form while the optional ids use the
            // nullable form, so the two encodings must stay matched with Deserialize.
            bs.AddString(AchievementDesc);
            bs.AddString(AchievementID);
            bs.AddString(AchievementName);
            bs.AddInt32(AchievementPoint);
            // Both enum fields are narrowed to one byte, so the enum values must fit in 0 to 255
            // to survive a round trip.
            bs.AddByte((byte)AchievementType);
            bs.AddBoolean(IsOGSIntegrated);
            bs.AddBoolean(IsOpenGraphIntegrated);
            bs.AddInt32(Order);
            bs.AddNullableString(RequiredAchievementID);
            bs.AddInt32(RewardAmount);
            bs.AddByte((byte)RewardType);
            bs.AddInt32(StableProgress);
            // OpenGraphObjectInfo must be set before calling, since it is serialized without a
            // null check.
            bs.AddBytes(OpenGraphObjectInfo.Serialize());
            bs.AddNullableString(GameCenterID);
            bs.AddNullableString(GooglePlayGameServiceID);
            return bs.ToArray();
        }
        /// <summary>
        /// No try block here, so any exception from the stream goes straight to the caller, and the
        /// fields read before it keep their new values.
        /// </summary>
        public virtual void Deserialize(ByteStream bs)
        {
            AchievementDesc = bs.GetString();
            AchievementID = bs.GetString();
            AchievementName = bs.GetString();
            AchievementPoint = bs.GetInt32();
            AchievementType = (AchievementType)bs.GetByte();
            IsOGSIntegrated = bs.GetBoolean();
            IsOpenGraphIntegrated = bs.GetBoolean();
            Order = bs.GetInt32();
            RequiredAchievementID = bs.GetNullableString();
            RewardAmount = bs.GetInt32();
            RewardType = (GiftTypes)bs.GetByte();
            StableProgress = bs.GetInt32();
            // The nested info reads its own bytes with no length prefix, so its reader must
            // consume exactly what its Serialize wrote, or the two optional ids after it are read
            // from the wrong place.
            OpenGraphObjectInfo = new OpenGraphObjectInfo(bs);
            GameCenterID = bs.GetNullableString();
            GooglePlayGameServiceID = bs.GetNullableString();
        }


        /// <summary>
        /// Layout is an int count, then for each entry the key string, the type byte and the body.
        /// An empty dictionary writes only the count.
        /// </summary>
        public static byte[] SerializeDictionary(Dictionary<string, BaseAchievement> dictionary) {
            var bs = new ByteStream();

            bs.AddInt32(dictionary.Count);
            foreach (KeyValuePair<string, BaseAchievement> achievement in dictionary) {
                bs.AddString(achievement.Key);
                // The type byte is written ahead of the body so DeserializeDictionary can choose
                // the subclass before reading that body.
                bs.AddByte((byte)achievement.Value.AchievementType);
                // Serialize is virtual, so the most derived override decides the body bytes, and
                // its matching reader must accept them.
                bs.AddBytes(achievement.Value.Serialize());
            }

            return bs.ToArray();
        }

        /// <summary>
        /// Reads the layout written by SerializeDictionary. Each concrete constructor gets the same
        /// stream and starts reading at the first body byte, so the entries are consumed one after
        /// another.
        /// </summary>
        public static Dictionary<string, BaseAchievement> DeserializeDictionary(ByteStream bs) {
            var dictionary = new Dictionary<string, BaseAchievement>();

            int count = bs.GetInt32();
            for (int i = 0; i < count; i++) {
                string key = bs.GetString();
                // The selector is taken from the stream before any constructor runs, which leaves
                // the stream positioned at the body's first string.
                var achievementType = (AchievementType)bs.GetByte();
                BaseAchievement a = null;

                // HeroLevelUp and Gear both map to HeroImprovementAchievement. An unlisted type
                // leaves a null entry and does not consume the body, so every read after it goes
                // out of alignment.
                switch (achievementType) {
                    case AchievementType.Kill:
                        a = new KillAchievement(bs);
                        break;
                    case AchievementType.Progress:
                        a = new ProgressAchievement(bs);
                        break;
                    case AchievementType.SpendMoney:
                        a = new SpendMoneyAchievement(bs);
                        break;
                    case AchievementType.HeroLevelUp:
                    case AchievementType.Gear:
                        a = new HeroImprovementAchievement(bs);
                        break;
                    case AchievementType.LearnSkill:
                        a = new LearnSkillAchievement(bs);
                        break;
                    case AchievementType.UpgradeAnItem:
                        a = new UpgradeAnItemAchievement(bs);
                        break;
                    case AchievementType.Survival:
                        a = new SurvivalAchievement(bs);
                        break;
                    case AchievementType.RankUp:
                        a = new RankUpAchievement(bs);
                        break;
                    case AchievementType.RecruitAHero:
                        a = new RecruitAHeroAchievement(bs);
                        break;
                    case AchievementType.Unlock:
                        a = new UnlockAchievement(bs);
                        break;
                }

                // Add throws on a repeated key and ends the read there. An unlisted type still
                // adds the key, with a null value.
                dictionary.Add(key, a);
            }

            return dictionary;
        }
        #endregion Methods
    }
}
