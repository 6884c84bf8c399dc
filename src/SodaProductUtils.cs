/*
 * Shares invite text on Android by building an ACTION_SEND intent of type text/plain, whose
 * EXTRA_TEXT is the invite text, a newline and a fixed link, then starting it from Unity's current
 * activity.
 */
using System;

using UnityEngine;

public class SodaProductUtils
{
    public static void ShowInviteView(String inviteText)
    {
        string link = "http://invite.example/soda";

        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent");
        // Intent setters return the Intent, hence Call<AndroidJavaObject>; the returned objects
        // are ignored.
        intent.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intent.Call<AndroidJavaObject>("setType", "text/plain");
        intent.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), (inviteText + "\n" + link));
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("startActivity", intent);
    }
}
