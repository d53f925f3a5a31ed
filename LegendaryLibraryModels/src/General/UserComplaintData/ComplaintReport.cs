/*
 * Base for user complaints. It writes the report type and reason as one byte each, then the sender
 * id, the reported user id and the timestamp, and reads them back in that order. ChatComplaint and
 * MessageComplaint call these methods first and append their own fields, so the base layout
 * precedes theirs.
 */
using System;

namespace LegendaryLibrary.Models.General.UserComplaintData {
    public abstract class ComplaintReport : IStreamable
    {
        /// <summary>
        /// The constructor is protected, so only subclasses create reports. ChatComplaint and
        /// MessageComplaint set ReportType in theirs.
        /// </summary>
        protected ComplaintReport() { }

        public ReportTypes ReportType { get; set; }
        public ComplaintReasons ComplaintReason { get; set; }
        public string SenderUserID { get; set; }
        public string ReportedUserID { get; set; }
        public DateTime ReportedAt { get; set; }

        public virtual byte[] Serialize()
        {
            ByteStream bs = new ByteStream();
            bs.AddByte((byte)this.ReportType);
            bs.AddByte((byte)this.ComplaintReason);
            bs.AddString(this.SenderUserID);
            bs.AddString(this.ReportedUserID);
            bs.AddDateTime(this.ReportedAt);

            return bs.ToArray();
        }

        /// <summary>
        /// The read order must mirror Serialize field for field. Swapping the two id strings on one
        /// side only would silently exchange sender and reported user.
        /// </summary>
        public virtual void Deserialize(ByteStream bs)
        {
            this.ReportType = (ReportTypes)bs.GetByte();
            this.ComplaintReason = (ComplaintReasons)bs.GetByte();
            this.SenderUserID = bs.GetString();
            this.ReportedUserID = bs.GetString();
            this.ReportedAt = bs.GetDateTime();
        }
    }
}
