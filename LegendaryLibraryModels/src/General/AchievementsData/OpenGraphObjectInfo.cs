/*
 * Holds the Open Graph action and object of an achievement and turns them into a two-byte record
 * and back. Serialize and Deserialize must keep the action-then-object order, because the bytes
 * carry no marker of which is which.
 */
namespace LegendaryLibrary.Models.General.AchievementsData
{
    /// <summary>
    /// The Facebook Open Graph action and object of an achievement: two bytes, action first.
    /// </summary>
    public class OpenGraphObjectInfo : IStreamable
    {
        public OpenGraphObjectInfo()
        {
        }

        public OpenGraphObjectInfo(ByteStream bs)
        {
            Deserialize(bs);
        }

        public FacebookActionTypes FacebookActionType { get; set; }

        public FacebookAssociatedObjects FacebookAssociatedObject { get; set; }

        public byte[] Serialize()
        {
            var bs = new ByteStream();
            // The byte cast keeps only the low eight bits of each enum value.
            bs.AddByte((byte)FacebookActionType);
            bs.AddByte((byte)FacebookAssociatedObject);
            return bs.ToArray();
        }

        public void Deserialize(ByteStream bs)
        {
            FacebookActionType = (FacebookActionTypes)bs.GetByte();
            FacebookAssociatedObject = (FacebookAssociatedObjects)bs.GetByte();
        }
    }
}
