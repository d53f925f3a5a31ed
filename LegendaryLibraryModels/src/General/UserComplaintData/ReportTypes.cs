/*
 * Report kinds as bytes 0 to 2. ChatComplaint and MessageComplaint set theirs in their
 * constructors.
 */
namespace LegendaryLibrary.Models.General.UserComplaintData
{
    public enum ReportTypes : byte
    {
        MessageReport,
        ProfileReport,
        ChatMessageReport
    }
}
