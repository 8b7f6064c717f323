using Android.Content;

namespace mInventory.Droid
{
    public class CustDeviceCommands_Android : ICustDeviceCommands
    {
        public bool CheckNotificationPermission()
        {
            var activity = MainActivity.instance;
            var ret = activity.isNotificationsApproved();
            return ret;
        }
        /// <summary>
        /// Nothing is toggled here. This only opens the settings screen through the main activity.
        /// </summary>
        public void TurnOnOffNotifications()
        {
            var activity = MainActivity.instance;
            activity.GotoSettings();
        }

    }

}
