/*
 * Base for changes recorded while a player is offline, with static helpers that write and read a
 * mixed list of them. Each entry starts with its type byte, and the reader uses that byte to pick
 * the concrete class, which then reads the rest of the entry through its ByteStream constructor.
 */
using System.Collections.Generic;
using LegendaryLibrary.Models.General.OfflineChanges;

namespace LegendaryLibrary.Models.General
{
    /// <summary>
    /// This abstract class keeps track of offline changes that have been made in game
    /// Offline player will have these changes after the first login
    /// </summary>
    public abstract class OfflineChange : IStreamable
    {
        public OfflineChangeTypes ChangeType { get; set; }

        public abstract byte[] Serialize();

        public abstract void Deserialize(ByteStream bs);

        public static byte[] SerializeList(List<OfflineChange> list)
        {
            var bs = new ByteStream();
            bs.AddInt32(list.Count);
            foreach (var change in list)
            {
                bs.AddByte((byte)change.ChangeType);
                // Only the two listed types write a body. Any other type writes just its type
                // byte, and DeserializeList reads no body for it and adds nothing to the list.
                switch (change.ChangeType)
                {
                    case OfflineChangeTypes.AchievementUnlocked:
                        bs.AddBytes(((OfflineAchievementUnlockedChange)change).Serialize());
                        break;
                    case OfflineChangeTypes.MapNewRecord:
                        bs.AddBytes(((OfflineMapNewRecordChange)change).Serialize());
                        break;
                }
            }
            return bs.ToArray();
        }

        public static List<OfflineChange> DeserializeList(ByteStream bs)
        {
            var list = new List<OfflineChange>();
            // The loop runs once per counted entry even when an entry is skipped. For example, a
            // count of 3 with one unknown type yields a list of 2.
            var c = bs.GetInt32();
            for (var i = 0; i < c; i++)
            {
                var changeType = (OfflineChangeTypes)bs.GetByte();
                switch (changeType)
                {
                    case OfflineChangeTypes.AchievementUnlocked:
                        list.Add(new OfflineAchievementUnlockedChange(bs));
                        break;
                    case OfflineChangeTypes.MapNewRecord:
                        list.Add(new OfflineMapNewRecordChange(bs));
                        break;
                }
            }
            return list;
        }
    }
}
