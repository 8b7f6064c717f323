using Android.App;
using Android.Content;

namespace mInventory.Droid
{
    public static class NotificationsUtils
    {
        /// <summary>
        /// Whether the user allows this app's notifications (the switch in the app's system settings).
        /// </summary>
        public static bool IsNotificationEnabled(Context context)
        {
            var manager = (NotificationManager)context.GetSystemService(Context.NotificationService);
            return manager.AreNotificationsEnabled();
        }
    }
}
