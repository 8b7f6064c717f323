/*
 * Checks the start-up path and the Android hardware back button through AppRun and AndroidHost.
 * The first test asserts that the app starts on the welcome page inside a NavigationPage under
 * MainActivity and refuses a certificate with chain errors; it then asserts that a login made with
 * OnLogin survives Restart. The second test pushes a page and pops it with back, then checks that
 * back on the welcome page asks before exiting: Cancel keeps the activity, and Yes closes it.
 */
using System.Threading.Tasks;
using Android.Host;
using Xamarin.Forms;
using Xunit;

namespace mInventory.Tests
{
    /// <summary> Issue "Start": app icon → splash → MainActivity → App, and the hardware back button </summary>
    public class StartTests
    {
        [Fact]
        public async Task StartShowsWelcomePageThenAccountsAfterStoredLogin()
        {
            using (var run = new AppRun())
            {
                var welcome = run.Page<LoginRegPage>();
                Assert.IsType<NavigationPage>(run.App.MainPage);
                // OutputSince(0) reads all output from the start of the run, including the page
                // log written during start-up.
                Assert.Contains("PAGE LoginRegPage", run.OutputSince(0));
                Assert.Equal(run.App.GetPhraze("PageLoginRegTitle"), welcome.Title);
                Assert.IsType<Droid.MainActivity>(AndroidHost.CurrentActivity);
                // a server certificate that fails the platform's checks is refused
                Assert.False(System.Net.ServicePointManager.ServerCertificateValidationCallback(null, null, null, System.Net.Security.SslPolicyErrors.RemoteCertificateChainErrors));

                // Calls OnLogin directly with a made-up user instead of going through the sign-in
                // form.
                await run.Do(() => run.App.OnLogin(new User { usr_id = 7, usr_name = "Ann", usr_email = "ann@example.com" }));
                run.Page<AccountsDisplayPage>();
                using (var again = run.Restart())
                {
                    again.Page<AccountsDisplayPage>();
                    Assert.Equal(7, again.App.UserID);
                    Assert.Equal("Ann", again.App.UserName);
                }
            }
        }

        [Fact]
        public async Task HardwareBackAsksBeforeLeavingAndPopsPushedPages()
        {
            using (var run = new AppRun())
            {
                var activity = AndroidHost.CurrentActivity;
                // a push that fails (the page is already shown) leaves later pushes working
                await Assert.ThrowsAsync<System.InvalidOperationException>(() => run.Ui(() => NavHelper.PushAsync(run.Top)).Unwrap());
                await run.Do(() => NavHelper.PushAsync(new LoginPage()));
                run.Page<LoginPage>();
                await run.Do(() => activity.OnBackPressed());
                run.Page<LoginRegPage>();

                int mark = run.OutputMark();
                // Cancel on the exit question must keep the same activity current.
                run.Answer("Cancel");
                await run.Do(() => activity.OnBackPressed());
                Assert.Contains(run.App.GetPhraze("ExitAppConf"), run.OutputSince(mark));
                Assert.Same(activity, AndroidHost.CurrentActivity);

                run.Answer("Yes");
                await run.Do(() => activity.OnBackPressed());
                // With Yes, AndroidHost is left with no current activity.
                Assert.Null(AndroidHost.CurrentActivity);
            }
        }
    }
}
