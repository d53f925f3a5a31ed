// Stand-in for the NGUI Native plug-in (NguiNativeAndroidBinding / NguiNativeIOSBinding): the native input dialog; nothing is shown, the host or a test answers it.
using UnityEngine;

public static class NguiNativeDialog
{
    // The dialog waiting for an answer, null when none is open.
    public static string Title, Message, GameObjectName, CallbackMethod;

    internal static void Show(string title, string message, string gameObjectName, string callbackMethod)
    {
        Title = title;
        Message = message;
        GameObjectName = gameObjectName;
        CallbackMethod = callbackMethod;
    }

    // Host/test entry: the player types the text and presses the positive button (null: cancels). The callback gets the text by SendMessage.
    public static void Answer(string text)
    {
        if (CallbackMethod == null) return;
        var target = GameObject.Find(GameObjectName);
        var method = CallbackMethod;
        Title = Message = GameObjectName = CallbackMethod = null;
        if (target != null) target.SendMessage(method, text, SendMessageOptions.DontRequireReceiver);
    }
}

public static class NguiNativeAndroidBinding
{
    public static void ShowInputMessageDialog(string title, string message, string inputText, string positiveButton, string neutralButton, string negativeButton, string gameObjectName, string callbackMethod)
    {
        NguiNativeDialog.Show(title, message, gameObjectName, callbackMethod);
    }
}

public static class NguiNativeIOSBinding
{
    public static void ShowInputMessageDialog(string title, string message, string inputText, string positiveButton, string neutralButton, string negativeButton, string gameObjectName, string callbackMethod)
    {
        NguiNativeDialog.Show(title, message, gameObjectName, callbackMethod);
    }
}
