namespace LegendaryLibrary.Models.Documents.Guild
{
    /// <summary>
    /// A model of how a guild appears in UI 
    /// </summary>
    public class GuildVisuals : IStreamable
    {
        /// <summary>
        /// The type of flag the guild has
        /// </summary>
        public GuildFlagTypes GuildFlagType { get; set; }

        /// <summary>
        /// The color of the guild flag
        /// </summary>
        public GuildColors GuildFlagColor { get; set; }

        /// <summary>
        /// The iconography that sits on the guild flag
        /// </summary>
        public GuildFlagIconTypes GuildFlagIconType { get; set; }

        /// <summary>
        /// The color of the iconography that sits on the guild flag
        /// </summary>
        public GuildColors GuildFlagIconColor { get; set; }

        /// <inheritdoc />
        public byte[] Serialize()
        {
            // Fixed four-byte layout, one byte per enum, in the order Deserialize reads them. Only
            // enum values 0–255 survive the byte cast.
            var bs = new ByteStream();

            bs.AddByte((byte)GuildFlagType);
            bs.AddByte((byte)GuildFlagColor);
            bs.AddByte((byte)GuildFlagIconType);
            bs.AddByte((byte)GuildFlagIconColor);

            return bs.ToArray();
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public GuildVisuals() { }

        /// <summary>
        /// Constructor that deserializes the given ByteStream
        /// </summary>
        public GuildVisuals(ByteStream bs)
        {
            Deserialize(bs);
        }

        /// <inheritdoc />
        public void Deserialize(ByteStream bs)
        {
            // The casts do not check that a byte names a defined enum member, so unknown values
            // come through as plain numbers.
            GuildFlagType = (GuildFlagTypes)bs.GetByte();
            GuildFlagColor = (GuildColors)bs.GetByte();
            GuildFlagIconType = (GuildFlagIconTypes)bs.GetByte();
            GuildFlagIconColor = (GuildColors)bs.GetByte();
        }
    }
}
