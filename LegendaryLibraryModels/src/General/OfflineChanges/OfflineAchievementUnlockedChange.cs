
/*
 * Records an achievement unlocked while offline. The achievement id, progress and point value are
 * written in that order, as one string followed by two 32-bit integers.
 */
namespace LegendaryLibrary.Models.General.OfflineChanges
{
    public class OfflineAchievementUnlockedChange : OfflineChange
    {
        public string AchievementId { get; set; }
        public int AchievementProgress { get; set; }
        public int AchievementPoint { get; set; }

        /// <summary>
        /// ChangeType is fixed in both constructors so that OfflineChange.SerializeList writes the
        /// right type byte and casts to this class.
        /// </summary>
        public OfflineAchievementUnlockedChange()
        {
            ChangeType = OfflineChangeTypes.AchievementUnlocked;
        }

        /// <summary>
        /// This constructor reads no type byte because OfflineChange.DeserializeList has already
        /// consumed it before choosing this class. ChangeType is therefore set here by hand.
        /// </summary>
        public OfflineAchievementUnlockedChange(ByteStream bs)
        {
            ChangeType = OfflineChangeTypes.AchievementUnlocked;
            Deserialize(bs);
        }

        public override byte[] Serialize()
        {
            var bs = new ByteStream();
            bs.AddString(AchievementId);
            bs.AddInt32(AchievementProgress);
            bs.AddInt32(AchievementPoint);
            return bs.ToArray();
        }

        /// <summary>
        /// A failed read is passed on to the caller, so a truncated stream yields an exception
        /// rather than a partly filled change.
        /// </summary>
        public override void Deserialize(ByteStream bs)
        {
            try
            {
                AchievementId = bs.GetString();
                AchievementProgress = bs.GetInt32();
                AchievementPoint = bs.GetInt32();
            }
            catch
            {
                throw;
            }
        }
    }
}
