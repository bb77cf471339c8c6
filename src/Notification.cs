/*
 * Schedules local Android notifications through NotificationManager. On Start it cancels all
 * pending ones, then queues a daily-reward reminder for each of the next three 9:00 slots and one
 * come-back reminder at 9:00 two days ahead. Since every launch cancels and requeues, these
 * reminders keep moving forward while the app is being opened. A separate hint reminder can be
 * scheduled for a chosen time and replaced later, using the id kept in _notification.
 */
using UnityEngine;
using Assets.SimpleAndroidNotifications;

public class Notification : ManualSingleton<Notification>
{
    //************************************** PRIVATE PROPERTIES **************************************//
    private int _notification = -1;
    private const string APP_NAME = "Color Routes";
    private const string DAILY_REWARD = "How are you today? Pass any level?";
    private const string COME_BACK = "Too hard for you? Hahaha";
    private const string HINT = "Full Hints!! Use this for your level.";

    //************************************** UNITY METHODS ******************************************//
    private void Start()
    {
        // CancelAll also removes any hint queued during an earlier run.
        NotificationManager.CancelAll();
        NotiDailyReward();
        NotiComeback();
    }

    //**************************************** PUBLIC METHODS ***************************************//
    public void CancelHint()
    {
        // -1 is the initial value, meaning no hint has been scheduled by this instance.
        if (_notification != -1)
        {
            NotificationManager.Cancel(_notification);
        }
    }

    public void NotiHint(System.DateTime nextTime)
    {
        Debug.Log(nextTime);
        CancelHint();
        // The delay is the gap from now to nextTime. The returned id is stored so the next
        // NotiHint or CancelHint can remove this notification.
        _notification = NotificationManager.SendWithAppIcon(nextTime - System.DateTime.Now, APP_NAME, HINT, Color.green, NotificationIcon.Bell);
    }

    //*************************************** PRIVATE METHODS ***************************************//
    private void NotiDailyReward()
    {
        PostNotificationNext3Days(9, 0, APP_NAME, DAILY_REWARD);
    }

    private void NotiComeback()
    {
        PostNotificationAfter2Days(9, 0, APP_NAME, COME_BACK);
    }

    private void PostNotificationNext3Days(int hour, int minute, string title, string message)
    {
        // Starts today if the current hour is before the target hour, otherwise tomorrow. Example
        // with hour 9: at 08:30 the three reminders fall today, tomorrow and the day after at
        // 9:00; at 09:10 they start tomorrow.
        var time = System.DateTime.Now.Hour >= hour ? System.DateTime.Now.AddDays(1) : System.DateTime.Now;
        time = new System.DateTime(time.Year, time.Month, time.Day, hour, minute, 0);
        NotificationManager.SendWithAppIcon(time - System.DateTime.Now, title, message, Color.green, NotificationIcon.Bell);
        time = time.AddDays(1);
        NotificationManager.SendWithAppIcon(time - System.DateTime.Now, title, message, Color.green, NotificationIcon.Bell);
        time = time.AddDays(1);
        NotificationManager.SendWithAppIcon(time - System.DateTime.Now, title, message, Color.green, NotificationIcon.Bell);
    }

    private void PostNotificationAfter2Days(int hour, int minute, string title, string message)
    {
        // Two days from today at the hour, whether the app starts before or after it.
        var time = System.DateTime.Now.AddDays(2);
        time = new System.DateTime(time.Year, time.Month, time.Day, hour, minute, 0);
        NotificationManager.SendWithAppIcon(time - System.DateTime.Now, title, message, Color.green, NotificationIcon.Bell);
    }

}
