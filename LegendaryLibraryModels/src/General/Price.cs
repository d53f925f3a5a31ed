
/*
 * Holds an amount in two currencies, written as Gold and then Credit as two 32-bit integers.
 */
namespace LegendaryLibrary.Models.General
{
    public class Price : IStreamable
    {
        /// <summary>
        /// This is the class's only constructor, so a Price can be created only by reading it from
        /// a ByteStream.
        /// </summary>
        public Price(ByteStream bs)
        {
            Deserialize(bs);
        }

        public int Gold { get; set; }
        
        public int Credit { get; set; }

        public byte[] Serialize()
        {
            var bs = new ByteStream();
            bs.AddInt32(Gold);
            bs.AddInt32(Credit);
            return bs.ToArray();
        }

        /// <summary>
        /// A failed read is passed on to the caller.
        /// </summary>
        public void Deserialize(ByteStream bs)
        {
            try
            {
                Gold = bs.GetInt32();
                Credit = bs.GetInt32();
            }
            catch
            {
                throw;
            }
        }
    }
}
