using System;
using UnityEngine;

#if UNITY_EDITOR || UNITY_ANDROID || UNITY_IOS

public class UnityLocalNotifications
{
    private static UnityLocalNotifications instance;
    private UnityLocalNotifications() {}
    private static object olock = new System.Object();
    public static UnityLocalNotifications GetInstance()
    {
        if (instance == null)
        {
            lock (olock)
            {
                if (instance==null)
                {
                    instance = new UnityLocalNotifications();
                }
            }
        }
        return instance;
    }

    public void UnSchedule()
    {
        NotificationManager.Instance.UnscheduleAll();
        Debug.LogError("Local push canceled.");
    }

    public void Schedule(string strPathOfIcon = "", string strSound = "", string strTitle = "")
    {
        // take into account the last time the user played the game
        string strTimeSincePlayed = Prefs.getTimeSincePlayed();
        Prefs.setTimeSincePlayed(DateTime.Now.ToString());
        DateTime dtLastTimePlayed;
        if(DateTime.TryParse(strTimeSincePlayed, out dtLastTimePlayed) == false)
        {
            dtLastTimePlayed = DateTime.Now;
        }

        TimeSpan span = DateTime.Now - dtLastTimePlayed;
        SQLFormater q = new SQLFormater("LocalPush");

        if(DAL.IsTableExist(q))
        {
            Debug.LogError("Local push step 1.");

            // decrease the Priority of the messages whose Minutes fit in the time since the last play, wrapping around at 1
            string strUpdate = @"UPDATE LocalPush SET Priority = CASE WHEN (CAST(LocalPush.Priority as integer) = 1) " + 
            @"THEN (select count(*) from LocalPush b where b.Minutes = LocalPush.Minutes) " +
            "ELSE (LocalPush.Priority - 1) END " +
            @"WHERE (CAST(Minutes as integer) <= " + Math.Floor(span.TotalMinutes) + ")";
            DAL.FreeSQLNonQuery(strUpdate);

            DataTable notificationStringsTable = DAL.FreeSQLQuery(" SELECT Minutes, String " +
                @" FROM LocalPush " +
                @" WHERE CAST(Priority as integer) = 1 ");

            string strCompletePushMessage = string.Empty;
            int iMinutes = 0;
            object objMinutes;
            object objPushMessage;
            string strMinuteToCheck = string.Empty;

            Debug.LogError("Local push step 2.");

            // schedule the notification messages
            foreach (DataRow dr in notificationStringsTable.Rows)
            {
                if( dr.TryGetValue("String", out objPushMessage))
                {
                    Debug.LogError("Local push step 3.");
                    strCompletePushMessage = Convert.ToString(objPushMessage);
                         
                    strCompletePushMessage = strCompletePushMessage.Replace("[X]", Prefs.getHighScore().ToString());
                    Debug.LogError("Local push step 4.");
                    if(dr.TryGetValue("Minutes", out objMinutes))
                    {
                        strMinuteToCheck = objMinutes.ToString();
                        Debug.LogError("Local push step 5.");
                        if(int.TryParse(strMinuteToCheck, out iMinutes))
                        {
                            Debug.LogError("Local push step 6.");
                            int iDelay = 60 * iMinutes; // convert minutes into seconds!
                            NotificationManager.Instance.ScheduleNotification("Soda Drops", strCompletePushMessage, iDelay);
                            Debug.LogError("Local push scheduled.");
                        }
                    }
                }
            }       
        }
        else
        {
            Debug.LogError("LocalPush table does not exist");
        }
    }
}
#else
// for example Windows Phone!
public class UnityLocalNotifications
{
    private static UnityLocalNotifications instance;
    private UnityLocalNotifications() {}
    private static object olock = new System.Object();
    public static UnityLocalNotifications GetInstance()
    {
        if (instance == null)
        {
            lock (olock)
            {
                if (instance==null)
                {
                    instance = new UnityLocalNotifications();
                }
            }
        }
        return instance;
    }

    public void UnSchedule()
    {

    }

    public void Schedule (string strPathOfIcon = "", string strSound = "", string strTitle = "")
    {

    }

}
#endif
