/*
 * A chat message complaint: the shared report fields, followed by the reported text.
 */
namespace LegendaryLibrary.Models.General.UserComplaintData {
    public class ChatComplaint : ComplaintReport {
        public ChatComplaint()
        {
            // Deserialize replaces this value with the byte it reads, because the base reads
            // ReportType from the stream.
            this.ReportType = ReportTypes.ChatMessageReport;
        }

        public string ReportContent { get; set; }

        public sealed override byte[] Serialize()
        {
            ByteStream bs = new ByteStream();
            // The base fields come first so that Deserialize, which calls the base before reading
            // ReportContent, finds them in the same place.
            bs.AddBytes(base.Serialize());
            bs.AddString(this.ReportContent);
            return bs.ToArray();
        }

        public sealed override void Deserialize(ByteStream bs)
        {
            base.Deserialize(bs);
            this.ReportContent = bs.GetString();
        }
    }
}
