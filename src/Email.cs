/*
 * Static wrappers pass email, SMS and data requests to native functions resolved through
 * "__Internal". Each wrapper skips the native call when running in the macOS editor.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class Email
{
    /// <summary>
    /// In Unity, "__Internal" resolves these symbols from the native code statically linked into
    /// the player, not from a separate library.
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _CallEmail(string Title, string Message, string Recipent, string Data);

    //SMS DLL Import
    [DllImport("__Internal")]
    private static extern void _SendSMS(string Message, string Recipent);

    //Data Send DLL Import
    [DllImport("__Internal")]
    private static extern void _SendData(string Message);

    //Email Call Function //
    public static void CallEmail(string Title, string Message, string Recipent, string Data)
    {
        // Only the macOS editor is excluded, so other editors and platforms still make the native
        // call.
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            _CallEmail(Title, Message, Recipent, Data);
        }
    }

    //SMS Function//
    public static void CallSMS(string Message, string Recipent)
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            _SendSMS(Message, Recipent);
        }
    }

    //Data Send Function//
    public static void CallData(string Message)
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            _SendData(Message);
        }
    }
}
