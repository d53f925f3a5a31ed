/*
 * Base for per-match stat updates, with a helper that packs a mixed list. The list is written as a
 * count, then for each update its type byte followed by that update's own Serialize bytes.
 */
using System.Collections.Generic;

namespace LegendaryLibrary.Models.General.ProfileData
{
    public abstract class StatUpdate : IStreamable
    {
        public StatUpdateType StatUpdateType { get; set; }

        public abstract byte[] Serialize();

        public abstract void Deserialize(ByteStream bs);

        public static byte[] SerializeList(List<StatUpdate> list)
        {
            var bs = new ByteStream();
            bs.AddInt32(list.Count);
            foreach (var statUpdate in list)
            {
                bs.AddByte((byte)statUpdate.StatUpdateType);
                // The body writer is chosen by StatUpdateType. Any type other than PvEStat and
                // PvPStat gets only its type byte and no body.
                switch (statUpdate.StatUpdateType)
                {
                    case StatUpdateType.PvEStat:
                        bs.AddBytes(((PvEStatUpdate)statUpdate).Serialize());
                        break;
                    case StatUpdateType.PvPStat:
                        bs.AddBytes(((PvPStatUpdate)statUpdate).Serialize());
                        break;
                }
            }
            return bs.ToArray();
        }
    }
}
