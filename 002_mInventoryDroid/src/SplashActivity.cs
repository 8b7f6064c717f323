/*
 * Launcher activity with the splash theme that starts MainActivity; NoHistory keeps it off the
 * back stack.
 */
using Android.App;
using Android.OS;
using System.Threading;

namespace mInventory.Droid
{
    [Activity(Theme = "@style/Theme.Splash", MainLauncher = true,NoHistory =true)]
    public class SplashActivity : Activity
    {
        static readonly string TAG = "X:" + typeof(SplashActivity).Name;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Blocks the UI thread for three seconds before MainActivity starts.
            Thread.Sleep(3000);
            StartActivity(typeof(MainActivity));

        }
        public override void OnBackPressed() { }
    }
}
