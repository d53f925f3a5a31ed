namespace LegendaryLibrary.Models.Documents.Guild
{
    using General.ProfileData;

    /// <summary>
    /// Contains the profile of a player for a guild 
    /// </summary>
    public class GuildMemberSummary : IStreamable
    {
        /// <summary>
        /// The guild member's completed donations (support) in the recent timespan
        /// </summary>
        public int SupportInLastTimespan { get; set; }

        /// <summary>
        /// The guild member's profile
        /// </summary>
        public ProfileSummary ProfileSummary { get; set; }

        /// <summary>
        /// Default constructor
        /// </summary>
        public GuildMemberSummary() { }

        /// <summary>
        /// Constructor that deserializes the given ByteStream
        /// </summary>
        public GuildMemberSummary(ByteStream bs)
        {
            Deserialize(bs);
        }

        /// <inheritdoc />
        public byte[] Serialize()
        {
            // Layout: the Int32 support count, then the profile's own bytes. Deserialize reads
            // them back in the same order.
            var bs = new ByteStream();

            bs.AddInt32(SupportInLastTimespan);

            // A null profile is replaced, and kept on this object, because Deserialize always
            // builds a ProfileSummary from the stream and needs its bytes there.
            if (ProfileSummary == null)
                ProfileSummary = new ProfileSummary();

            bs.AddBytes(ProfileSummary.Serialize());

            return bs.ToArray();
        }

        /// <inheritdoc />
        public void Deserialize(ByteStream bs)
        {
            SupportInLastTimespan = bs.GetInt32();
            ProfileSummary = new ProfileSummary(bs);
        }
    }
}
