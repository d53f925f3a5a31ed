using System;

/// <summary>
/// Push notification sign-up: asks the device for its push token and registers it with the
/// notification server for the user. This machine has no push notification service, so the
/// request ends unsuccessful, with no registration id.
/// </summary>
public static class DranolioNotification
{
    public static string NotificationServerURL;

    /// <summary>
    /// Raised when a token request ends: whether it succeeded, and the registration id.
    /// </summary>
    public static event Action<bool, string> NotificationOperationsCompleted;

    public static void RequestDeviceToken(string userId)
    {
        Action<bool, string> handler = NotificationOperationsCompleted;
        if (handler != null)
        {
            handler(false, string.Empty);
        }
    }
}
