// Stand-in for the Pushwoosh Unity plug-in (push and local notifications; global namespace).
// This is a stand-in: nothing reaches a device or a server. Scheduled local notifications are
// kept in LocalNotifications so a test can read them; ClearLocalNotifications empties the list.
using System;
using System.Collections.Generic;

public class Pushwoosh
{
    // One local notification as the game scheduled it.
    public class LocalNotification
    {
        public string Message { get; private set; }

        // The delay the game asked for, in seconds.
        public int Seconds { get; private set; }

        // DateTime.Now at scheduling time plus Seconds.
        public DateTime DueTime { get; private set; }

        internal LocalNotification(string message, int seconds, DateTime dueTime)
        {
            Message = message;
            Seconds = seconds;
            DueTime = dueTime;
        }
    }

    public static string ApplicationCode;
    public static string GcmProjectNumber;

    private static Pushwoosh instance;

    private readonly List<LocalNotification> localNotifications = new List<LocalNotification>();

    // Created on first use, as the plug-in creates itself.
    public static Pushwoosh Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new Pushwoosh();
            }
            return instance;
        }
    }

    public event Action<string> OnRegisteredForPushNotifications;

    // Registration never fails and no push arrives here: declared for the game, never raised.
#pragma warning disable 0067
    public event Action<string> OnFailedToRegisteredForPushNotifications;
    public event Action<string> OnPushNotificationsReceived;
#pragma warning restore 0067

    // FOR TESTS: the local notifications scheduled since the last ClearLocalNotifications.
    public IReadOnlyList<LocalNotification> LocalNotifications
    {
        get { return localNotifications.AsReadOnly(); }
    }

    // Registration always succeeds at once with a stand-in token.
    public void RegisterForPushNotifications()
    {
        if (OnRegisteredForPushNotifications != null)
        {
            OnRegisteredForPushNotifications("stand-in-push-token");
        }
    }

    public void ClearLocalNotifications()
    {
        localNotifications.Clear();
    }

    public void ScheduleLocalNotification(string message, int seconds)
    {
        localNotifications.Add(new LocalNotification(message, seconds, DateTime.Now.AddSeconds(seconds)));
    }
}
