/*
 * Android implementation of ICustDeviceCommands, registered with the Xamarin.Forms dependency
 * service, which hands the notification permission check and the settings navigation to the static
 * MainActivity.instance.
 */
using Android.Content;

[assembly: Xamarin.Forms.Dependency(typeof(mInventory.Droid.CustDeviceCommands_Android))]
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
        public void TurnOnOffNotifications()
        {
            var activity = MainActivity.instance;
            activity.GotoSettings();
        }

    }

}
