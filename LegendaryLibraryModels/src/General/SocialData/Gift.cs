/*
 * A gift is an amount and a gift type, written as an Int32 followed by one byte and read back in
 * that order. The parameterless constructor leaves both at their zero defaults for code that sets
 * them later.
 */
using System.Linq;

namespace LegendaryLibrary.Models.General.SocialData
{
    public class Gift : IStreamable
    {
        public int Amount { get; set; }

        public GiftTypes GiftType { get; set; }

        public Gift() { }

        public Gift(ByteStream bs)
        {
            Deserialize(bs);
        }

        public byte[] Serialize()
        {
            ByteStream bs = new ByteStream();

            bs.AddInt32(Amount);
            bs.AddByte((byte)GiftType);

            return bs.ToArray();
        }

        public void Deserialize(ByteStream bs)
        {
            Amount = bs.GetInt32();
            GiftType = (GiftTypes)bs.GetByte();
        }
    }


}
