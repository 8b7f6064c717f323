/*
 * Checks the Android push path. Starting the app registers with GCM, and signing in and out
 * changes the notification hub tags for that handle. A delivered GCM message becomes a system
 * notification. Hub registrations are read under a lock on NotificationHub.Registrations, and
 * notifications under a lock on the manager's Active collection.
 */
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Host;
using WindowsAzure.Messaging;
using Xunit;

namespace mInventory.Tests
{
    /// <summary> Issue "Push notifications on the Android head" </summary>
    public class PushTests
    {
        /// <summary>
        /// Tags of the latest hub registration for the handle, or null when the handle has none.
        /// </summary>
        static string[] TagsOf(string gcmId)
        {
            lock (NotificationHub.Registrations)
                return NotificationHub.Registrations.LastOrDefault(r => r.PNSHandle == gcmId)?.Tags.ToArray();
        }

        [Fact]
        public async Task StartRegistersWithGcmAndSignInTagsTheHubWithTheUser()
        {
            var user = AppRun.NewUser("Hal");
            using (var run = new AppRun())
            {
                string gcmId = Droid.PushHandlerService.RegistrationID;
                Assert.StartsWith("gcm-", gcmId);
                // The handle exists as soon as the app runs, but no hub registration is made
                // before sign-in.
                Assert.Null(TagsOf(gcmId));

                await run.SignIn(user.Email, user.Password);
                // Sign-in tags the registration with User_ plus the user's backend id.
                Assert.Equal(new[] { "User_" + AppRun.UserId(user.Email) }, TagsOf(gcmId));

                await run.Tap(run.Phraze("SettingsPage"));
                // The logout confirmation is answered with the plain text Yes, queued before the
                // tap.
                run.Answer("Yes");
                await run.Tap(run.Phraze("Logout"));
                run.Page<LoginRegPage>();
                // After logout the registration carries one empty tag instead of the user tag.
                Assert.Equal(new[] { "" }, TagsOf(gcmId));
            }
        }

        [Fact]
        public async Task ReceivedMessageBecomesANotificationThatOpensTheApp()
        {
            using (var run = new AppRun())
            {
                var activity = AndroidHost.CurrentActivity;
                var notifications = (NotificationManager)activity.GetSystemService(Context.NotificationService);

                // Title and message extras become the notification's title and text, and its
                // content intent opens MainActivity.
                Gcm.Client.GcmClient.Deliver(activity, new Intent(Gcm.Client.Constants.INTENT_FROM_GCM_MESSAGE).PutExtra("title", "Stock low").PutExtra("message", "Tea: 1 left"));
                await run.Idle();
                Notification shown;
                lock (notifications.Active) shown = notifications.Active[1];
                Assert.Equal("Stock low", shown.Title);
                Assert.Equal("Tea: 1 left", shown.Text);
                Assert.Equal(typeof(Droid.MainActivity), shown.ContentIntent.Intent.Component);

                // Without title or message extras the notification gets a fixed title and lists
                // the extras as key=value; it lands in the same slot read before.
                Gcm.Client.GcmClient.Deliver(activity, new Intent(Gcm.Client.Constants.INTENT_FROM_GCM_MESSAGE).PutExtra("kind", "sync"));
                await run.Idle();
                lock (notifications.Active) shown = notifications.Active[1];
                Assert.Equal("Unknown message details", shown.Title);
                Assert.Contains("kind=sync", shown.Text);
            }
        }
    }
}
