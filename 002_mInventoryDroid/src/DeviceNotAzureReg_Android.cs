/*
 * Android implementation of IDeviceAzureReg, registered with the Xamarin.Forms dependency service,
 * which hands registration and unregistration to MainActivity.instance, so that static activity
 * must be set before either call.
 */
using Android.OS;
using Android.Content;
using Gcm.Client;



[assembly: Xamarin.Forms.Dependency(typeof(mInventory.Droid.DeviceNotAzureReg_Android))]
namespace mInventory.Droid
{
    public class DeviceNotAzureReg_Android : IDeviceAzureReg

    {
        public DeviceNotAzureReg_Android()
        {
            }
        public void RegisterDevice(int user_id)
        {
            var activity = MainActivity.instance;
            // The user id is passed through unchanged.
            activity.RegisterDeviceAzure(user_id);
        }

        public void UnRegisterDevice()
        {

            var activity = MainActivity.instance;
            activity.UnRegisterDeviceAzure();
        }
    }
}
