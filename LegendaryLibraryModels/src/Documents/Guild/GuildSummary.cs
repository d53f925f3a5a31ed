namespace LegendaryLibrary.Models.Documents.Guild
{
    /// <summary>
    /// Contains basic information about a guild
    /// </summary>
    public class GuildSummary : IStreamable
    {
        /// <summary>
        /// The unique identifier of the guild
        /// </summary>
        public string GuildID { get; set; }

        /// <summary>
        /// The guild's name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Whether this is a private guild
        /// </summary>
        public bool IsPrivate { get; set; }

        /// <summary>
        /// The collective score of the guild
        /// </summary>
        public float GuildScore { get; set; }

        /// <summary>
        /// How this guild looks in UI
        /// </summary>
        public GuildVisuals Visuals { get; set; }

        /// <summary>
        /// The current member count
        /// </summary>
        public byte MemberCount { get; set; }

        /// <summary>
        /// The maximum amount of members that this guild allows
        /// </summary>
        public byte MemberLimit { get; set; }

        /// <summary>
        /// The custom guild description
        /// </summary>
        public string GuildDescription { get; set; }

        /// <summary>
        /// Minimum game version level required to join the guild
        /// </summary>
        public int GiftLevel { get; set; }

        /// <summary>
        /// Default constructor
        /// </summary>
        public GuildSummary()
        {
            // These defaults let a new summary serialize without setup: AddString cannot write
            // null, and Visuals.Serialize needs an instance. GiftLevel starts at 1.
            Name = "";
            GuildID = "";
            Visuals = new GuildVisuals();
            GiftLevel = 1;
        }

        /// <inheritdoc />
        public byte[] Serialize()
        {
            // The first five fields match GuildProfile's layout, but the two diverge after
            // Visuals, so one cannot be read as the other.
            var bs = new ByteStream();

            bs.AddString(GuildID);
            bs.AddString(Name);
            bs.AddBoolean(IsPrivate);
            bs.AddFloat(GuildScore);
            bs.AddBytes(Visuals.Serialize());
            bs.AddByte(MemberCount);
            bs.AddByte(MemberLimit);
            // A null description goes out as empty and reads back as an empty string.
            bs.AddString(GuildDescription ?? "");
            bs.AddInt32(GiftLevel);

            return bs.ToArray();
        }

        /// <summary>
        /// Constructor that deserializes the given ByteStream
        /// </summary>
        public GuildSummary(ByteStream bs)
        {
            Deserialize(bs);
        }

        /// <inheritdoc />
        public void Deserialize(ByteStream bs)
        {
            GuildID = bs.GetString();
            Name = bs.GetString();
            IsPrivate = bs.GetBoolean();
            GuildScore = bs.GetFloat();
            Visuals = new GuildVisuals(bs);
            MemberCount = bs.GetByte();
            MemberLimit = bs.GetByte();
            GuildDescription = bs.GetString();
            GiftLevel = bs.GetInt32();
        }
    }
}
