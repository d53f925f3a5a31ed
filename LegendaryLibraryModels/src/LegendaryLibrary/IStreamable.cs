/*
 * Contract for models that write their fields to a byte array and read them back from a
 * ByteStream.
 */
namespace LegendaryLibrary 
{
    public interface IStreamable
    {
        byte[] Serialize();
        void Deserialize(ByteStream bs);
    }
}
