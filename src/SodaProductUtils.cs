using System;

using UnityEngine;

public class SodaProductUtils
{
    /// <summary>
    /// Android-only: shares the text plus link through an ACTION_SEND chooser; AndroidJavaClass
    /// does not work on iOS.
    /// </summary>
    public static void ShowInviteView(String inviteText)
    {
        string link = "http://invite.example/soda";

        AndroidJavaClass intentObj = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent");
        intent.Call<AndroidJavaObject>("setAction", intentObj.GetStatic<string>("ACTION_SEND"));
        intent.Call<AndroidJavaObject>("setType", "text/plain");
        // The link goes on its own line after the invite text.
        intent.Call<AndroidJavaObject>("putExtra", intentObj.GetStatic<string>("EXTRA_TEXT"), (inviteText + "\n" + link));
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("startActivity", intent);
    }
}
