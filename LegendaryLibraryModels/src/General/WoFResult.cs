/*
 * A wheel spin outcome: the prize, a move count and a wheel position. The prize's bytes come
 * first, so the nested WoFPrize constructor consumes them before MoveCount and WhellPos are read.
 */
namespace LegendaryLibrary.Models.General
{
    public class WoFResult : IStreamable
    {
        public WoFPrize Prize;
        public short MoveCount;
        public byte WhellPos;

        public WoFResult(ByteStream bs)
        {
            this.Deserialize(bs);
        }

        public byte[] Serialize()
        {
            ByteStream bs = new ByteStream();
            bs.AddBytes(this.Prize.Serialize());
            bs.AddInt16(this.MoveCount);
            bs.AddByte(this.WhellPos);
            return bs.ToArray();
        }

        public void Deserialize(ByteStream bs)
        {
            this.Prize = new WoFPrize(bs);
            this.MoveCount = bs.GetInt16();
            this.WhellPos = bs.GetByte();
        }
    }
}
