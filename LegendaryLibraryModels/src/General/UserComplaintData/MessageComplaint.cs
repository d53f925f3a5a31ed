/*
 * A complaint tied to a message id: the base report fields, then MessageID, then ReportContent.
 */
namespace LegendaryLibrary.Models.General.UserComplaintData {
    public class MessageComplaint : ComplaintReport {
        public MessageComplaint()
        {
            // MessageReport is 0, the default of ReportTypes, so this assignment leaves the value
            // where an unset field would already be.
            this.ReportType = ReportTypes.MessageReport;
        }

        public string MessageID { get; set; }
        public string ReportContent { get; set; }

        public sealed override byte[] Serialize()
        {
            ByteStream bs = new ByteStream();
            bs.AddBytes(base.Serialize());
            bs.AddString(this.MessageID);
            bs.AddString(this.ReportContent);
            return bs.ToArray();
        }

        public sealed override void Deserialize(ByteStream bs)
        {
            base.Deserialize(bs);
            // MessageID is read before ReportContent, matching Serialize. Reversing the order on
            // one side only would put the text in the id.
            this.MessageID = bs.GetString();
            this.ReportContent = bs.GetString();
        }
    }
}
