// Stand-in for the device's local-notification plug-in: a scheduled notification prints.
using System;

public static class LocalNotificationManager
{
    public static void ScheduleNotification(string title, string text, float seconds)
    {
        Console.WriteLine("[notification] " + title + ": " + text + " in " + Math.Round(seconds) + " s");
    }
}
