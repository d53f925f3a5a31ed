using LegendaryLibrary.Models.Documents.User;

namespace LegendaryLibrary.Models.General.AchievementsData
{
    /// <summary>
    /// PvP rank goal: the league byte, then the rank as Int32.
    /// The common BaseAchievement fields come first, in both directions.
    /// </summary>
    public class RankUpAchievement : BaseAchievement
    {
        public RankUpAchievement()
        {
        }

        public RankUpAchievement(ByteStream bs)
        {
            Deserialize(bs);
        }

        public Leagues League { get; set; }
        public int Rank { get; set; }

        public override byte[] Serialize()
        {
            var bs = new ByteStream();
            bs.AddBytes(base.Serialize());
            bs.AddByte((byte)League);
            bs.AddInt32(Rank);
            return bs.ToArray();
        }

        public override void Deserialize(ByteStream bs)
        {
            base.Deserialize(bs);
            League = (Leagues)bs.GetByte();
            Rank = bs.GetInt32();
        }
    }
}
