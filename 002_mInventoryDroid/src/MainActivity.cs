/*
 * Hosts the Xamarin.Forms app on Android. OnCreate records the screen size in density-independent
 * units on App, initializes Forms and the image, carousel and popup renderers, loads App,
 * publishes this activity through the static instance and starts GCM registration. RegisteredGCM
 * and UnRegisteredGCM store or clear the registration ID and context. RegisterDeviceAzure does
 * nothing until both are stored. Back presses go to App first, and permission results are
 * forwarded to the permissions plugin.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using Android.OS;
using System.Collections.Generic;
using Xamarin.Forms;
using Rg.Plugins.Popup;
using Gcm.Client;


namespace mInventory.Droid
{
    [Activity(Label = "mInventory", Icon = "@drawable/icon", Theme = "@style/MyTheme", MainLauncher = false, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        /// <summary>
        /// Set at the end of OnCreate, so it stays null until the first activity is created, and
        /// each later OnCreate replaces it.
        /// </summary>
        public static MainActivity instance;
        string DeviceGCM_ID;
        Android.Content.Context DeviceGCM_Context;

        public bool  isNotificationsApproved()
        {
            return NotificationsUtils.IsNotificationEnabled(this);
        }
        protected override void OnCreate(Bundle bundle)
        {
             
            // These are assigned before base.OnCreate so the Forms activity can use them when it
            // builds its tab bar and toolbar.
            global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity.TabLayoutResource = mInventory.Droid.Resource.Layout.Tabbar;
            global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity.ToolbarResource = mInventory.Droid.Resource.Layout.Toolbar;
                      
            base.OnCreate(bundle);
           
            // Pixels divided by density give DP; for example, 1080 px at density 3.0 gives 360 DP.
            App.DisplayScreenWidth = (double)this.Resources.DisplayMetrics.WidthPixels / this.Resources.DisplayMetrics.Density; //returns screen width in DP
            App.DisplayScreenHeight = (double)this.Resources.DisplayMetrics.HeightPixels / this.Resources.DisplayMetrics.Density;//returns screen height in DP
            App.DisplayScaleFactor = this.Resources.DisplayMetrics.Density;

            // Flags must be set before Forms.Init to take effect.
            Forms.SetFlags(new string[] { "FastRenderers_Experimental" });          
            Forms.Init(this, bundle);

            FFImageLoading.Forms.Platform.CachedImageRenderer.Init(true);
            var ignore = typeof(FFImageLoading.Svg.Forms.SvgCachedImage);  // We need this for the renderer                  
            CarouselView.FormsPlugin.Android.CarouselViewRenderer.Init();
            Rg.Plugins.Popup.Popup.Init(this, bundle);
            
            LoadApplication(new App());

            // Assigned after LoadApplication, so code that runs while App is being constructed
            // still sees the previous value.
            instance = this;

            RegisterWithGCM();

            // only certificates that pass the platform's checks are accepted
            System.Net.ServicePointManager.ServerCertificateValidationCallback += delegate (object sender1, System.Security.Cryptography.X509Certificates.X509Certificate cert, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
            {
                return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
            };
        }

        #region back button handler
        /// <summary>
        /// The base handler runs only when App's handler returns true; otherwise the press is
        /// consumed. Because the method is async void, the base call happens after the await
        /// resumes.
        /// </summary>
        public override async void OnBackPressed()
        {
            bool result = await App.Instance.AndroidHardwareBack();
            if (result)
            {
                base.OnBackPressed();
            }
        }
        #endregion

        #region registration for notification
        
        private void RegisterWithGCM()
        {
            // Check to ensure everything's setup right

            try
            {
                // Device and manifest checks run before Register; an exception from any of the
                // three is caught and registration is skipped without notice.
                GcmClient.CheckDevice(this);
                GcmClient.CheckManifest(this);
                // Register for push notifications
                GcmClient.Register(this, Constants.SenderID);
                return;
            }
            catch (Exception exc)
            {
                return;
            }
        }

        /// <summary>
        /// Only stores the values and does not contact the hub; RegisterDeviceAzure has to be
        /// called afterwards to use them.
        /// </summary>
        public void RegisteredGCM(Context context, string RegistrationID)
        {
            DeviceGCM_ID = RegistrationID;
            DeviceGCM_Context = context;
            
        }

        public void UnRegisteredGCM()
        {
            DeviceGCM_ID = null;
            DeviceGCM_Context = null;
        }

        /// <summary>
        /// Pass user_id = 0 to UnRegister 
        /// </summary>
        public async void RegisterDeviceAzure(int user_id)
        {
            // check if GCM is already registered
            if (DeviceGCM_ID == null | DeviceGCM_Context == null)
            {
                return;
            }

            var Hub_conn_str =
                "Endpoint=sb://moscdnothub-ns.servicebus.windows.net/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=YOUR_SHARED_ACCESS_KEY";
            
            var Hub = new WindowsAzure.Messaging.NotificationHub("MiviliaNotHub", Hub_conn_str, DeviceGCM_Context);

            // For example, user_id 42 gives the tag "User_42", while 0 or a negative ID gives an
            // empty string as the single tag.
            var nv = (user_id > 0) ? "User_" + user_id.ToString() : "";
            var tags = new List<string>() { nv };

            // calling synchronous 'Register' in async thread 
            // http://stackoverflow.com/questions/23611553/await-and-async-when-we-just-have-synchronous-method
            try
            {
                // Hub.Register is synchronous, so it runs on a thread-pool task to keep the
                // calling thread free; any exception surfaces at the await and is discarded.
                await System.Threading.Tasks.Task.Run(() =>
                {
                    Hub.Register(DeviceGCM_ID, tags.ToArray());
                });
            }
            catch (Exception ex)
            {
                return;
            }
        }

        public void UnRegisterDeviceAzure()
        {
            // Not awaited, because RegisterDeviceAzure is async void, so this returns before the
            // hub call finishes.
            RegisterDeviceAzure(0);
        }

        public void GotoSettings()
        {
            // Opens the system's details screen for this app's package, built from a "package:"
            // URI.
            StartActivity(new Android.Content.Intent(
              Android.Provider.Settings.ActionApplicationDetailsSettings,
              Android.Net.Uri.Parse("package:" + Android.App.Application.Context.PackageName)));
        }
        #endregion

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Forwards the result so the permissions plugin can complete its pending request.
            Plugin.Permissions.PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }
}
