/*
 * Complaint reasons as bytes 0 to 3. default(ComplaintReasons) is BadLanguage, not Default.
 */
namespace LegendaryLibrary.Models.General.UserComplaintData
{
    public enum ComplaintReasons : byte
    {
        BadLanguage,
        Harassment,
        Chat,
        Default
    }
}
