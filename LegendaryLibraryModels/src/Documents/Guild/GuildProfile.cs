namespace LegendaryLibrary.Models.Documents.Guild
{
    using System;
    using System.Collections.Generic;
    using General.Activity;

    /// <summary>
    /// Models the details of guild a player is in
    /// </summary>
    public class GuildProfile : IStreamable
    {
        /// <summary>
        /// The unique identifier of the guild 
        /// </summary>
        public string GuildID { get; set; }

        /// <summary>
        /// The name of the guild
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Whether this is a private guild
        /// </summary>
        public bool IsPrivate { get; set; }

        /// <summary>
        /// The aggregate score of the guild
        /// </summary>
        public float GuildScore { get; set; }

        /// <summary>
        /// How this guild looks in UI
        /// </summary>
        public GuildVisuals Visuals { get; set; }

        /// <summary>
        /// The summary profile of each member
        /// </summary>
        public List<GuildMemberSummary> Members { get; set; }

        /// <summary>
        /// The most recent activities in the guild feed
        /// </summary>
        public List<ActivityFeedItem> GuildActivities { get; set; }

        /// <summary>
        /// The most recent invitation activities in the guild feed
        /// </summary>
        public List<ActivityFeedItem> GuildInvitationActivities { get; set; }

        /// <summary>
        /// The current member count of the guild
        /// </summary>
        public byte MemberCount { get; set; }

        /// <summary>
        /// The maximum amount of members that this guild allows
        /// </summary>
        public byte MemberLimit { get; set; }

        /// <summary>
        /// When this guild was created
        /// </summary>
        public DateTime CreatedAt { get; set; }

        /// <summary>
        /// Custom guild description
        /// </summary>
        public string GuildDescription { get; set; }

        /// <summary>
        /// The guild's rank
        /// </summary>
        public int Rank { get; set; }

        /// <summary>
        /// Game version level that is required to join the guild
        /// </summary>
        public int GiftLevel { get; set; }

        /// <summary>
        /// The guild's gift points
        /// </summary>
        public int GiftPoints { get; set; }

        /// <inheritdoc />
        public byte[] Serialize()
        {
            // Field order here is the wire format and must match Deserialize step for step.
            // Nothing is tagged, so inserting or reordering a field shifts every later read.
            var bs = new ByteStream();

            bs.AddString(GuildID);
            bs.AddString(Name);
            bs.AddBoolean(IsPrivate);
            bs.AddFloat(GuildScore);
            bs.AddBytes(Visuals.Serialize());

            // Null lists are replaced, and kept on this object, so they go out as a zero count and
            // read back as empty lists.
            if (Members == null)
                Members = new List<GuildMemberSummary>();

            // The Int32 count tells Deserialize how many member records follow.
            bs.AddInt32(Members.Count);
            foreach (var member in Members)
            {
                bs.AddBytes(member.Serialize());
            }

            if (GuildActivities == null)
                GuildActivities = new List<ActivityFeedItem>();
            if (GuildInvitationActivities == null)
                GuildInvitationActivities = new List<ActivityFeedItem>();

            bs.AddBytes(ActivityFeedItem.SerializeList(GuildActivities));
            bs.AddBytes(ActivityFeedItem.SerializeList(GuildInvitationActivities));
            // MemberCount and MemberLimit are written as stored, one byte each (0–255). Neither is
            // taken from Members.Count.
            bs.AddByte(MemberCount);
            bs.AddByte(MemberLimit);
            bs.AddDateTime(CreatedAt);
            // AddString cannot encode null, so a missing description goes out as empty and reads
            // back as an empty string.
            bs.AddString(GuildDescription ?? "");
            bs.AddInt32(Rank);
            bs.AddInt32(GiftLevel);
            bs.AddInt32(GiftPoints);

            return bs.ToArray();
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public GuildProfile() { }

        /// <summary>
        /// Constructor that deserializes the given ByteStream
        /// </summary>
        public GuildProfile(ByteStream bs)
        {
            Deserialize(bs);
        }

        /// <inheritdoc />
        public void Deserialize(ByteStream bs)
        {
            // Members is recreated first so a reused instance does not keep members from an
            // earlier read.
            Members = new List<GuildMemberSummary>();

            GuildID = bs.GetString();
            Name = bs.GetString();
            IsPrivate = bs.GetBoolean();
            GuildScore = bs.GetFloat();
            Visuals = new GuildVisuals(bs);

            var membersCount = bs.GetInt32();
            for (int i = 0; i < membersCount; ++i)
            {
                Members.Add(new GuildMemberSummary(bs));
            }

            GuildActivities = ActivityFeedItem.DeserializeList(bs);
            GuildInvitationActivities = ActivityFeedItem.DeserializeList(bs);
            MemberCount = bs.GetByte();
            MemberLimit = bs.GetByte();
            CreatedAt = bs.GetDateTime();
            GuildDescription = bs.GetString();
            Rank = bs.GetInt32();
            GiftLevel = bs.GetInt32();
            GiftPoints = bs.GetInt32();
        }
    }
}
