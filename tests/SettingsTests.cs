/*
 * Covers the settings area and the start screens. Most tests open settings from the accounts page
 * through OpenSettings, tap entries and read what the app printed after an output mark. Effects
 * that leave the app, such as opened links, shared text, intents and sent mail, are checked in
 * that printed output or in the backend's mail list. Tests that change static configuration (the
 * Keys URLs and timeout, CrossShare.IsSupported) restore the old value in finally, because later
 * tests read the same statics. The network tests use loopback listeners, either to obtain a free
 * port or as a server that never answers.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Android.Host;
using CarouselView.FormsPlugin.Abstractions;
using InventoryServer;
using mInventory.Includes;
using Plugin.Share;
using Xamarin.Forms;
using Xunit;

namespace mInventory.Tests
{
    /// <summary> Issue "Settings, contact, customising, about, app update, welcome slides, connection test" </summary>
    public class SettingsTests
    {
        /// <summary> Starts the app, signs the user in and opens the settings from the accounts page </summary>
        static async Task<AppRun> OpenSettings((string Name, string Email, string Password) user)
        {
            // Gives the user an account named after them; the first test later opens it by that
            // name.
            AppRun.NewAccount(user.Email, "Home " + user.Name);
            var run = new AppRun();
            await run.SignIn(user.Email, user.Password);
            await run.Tap(run.Phraze("SettingsPage"));
            run.Page<SettingsPage>();
            return run;
        }

        /// <summary> What the app printed while the action ran </summary>
        static async Task<string> Shown(AppRun run, Func<Task> action)
        {
            int mark = run.OutputMark();
            await action();
            // Only output printed after the mark is returned, so earlier messages cannot satisfy
            // an assertion.
            return run.OutputSince(mark);
        }

        /// <summary>
        /// Presses the Android back key on the current activity, rather than going back through
        /// run.Back.
        /// </summary>
        static Task HardwareBack(AppRun run) => run.Do(() => AndroidHost.CurrentActivity.OnBackPressed());

        static string[] Texts(Element e) => e.Descendants().OfType<Label>().Select(l => l.Text).ToArray();

        static Task OpenCustomizeItem(AppRun run, int index)
        {
            var vm = (CustomizePageVM)run.Page<CustomizePage>().BindingContext;
            // Runs the item-click command with the list item at that index, as a tap on it would.
            return run.Do(() => vm.ItemClickedCommand.Execute(vm.ItemsList[index]));
        }

        [Fact]
        public async Task SettingsOpenFromTheAccountsPageAndFromTheMenu()
        {
            var user = AppRun.NewUser("Hal");
            using (var run = await OpenSettings(user))
            {
                // With no account open yet, the main page is a plain navigation page; after an
                // account is opened it becomes a master-detail page with a menu.
                Assert.IsType<NavigationPage>(run.App.MainPage);
                Assert.Contains(user.Name, Texts(run.Top));
                Assert.Contains(user.Email, Texts(run.Top));
                // OutputSince(0) covers everything printed since start: no update prompt appears
                // with the default server.
                Assert.DoesNotContain(run.Phraze("AppUpdate_Msg"), run.OutputSince(0));
                await run.Back();
                await run.OpenAccount("Home " + user.Name);

                await run.Tap(run.Phraze("Ph_Settings"), run.Menu);
                run.Page<SettingsPage>();
                // Settings opened from the menu hide the menu, and going back shows it again.
                Assert.False(((MasterDetailPage)run.App.MainPage).IsPresented);
                await run.Back();
                Assert.True(((MasterDetailPage)run.App.MainPage).IsPresented);
            }
        }

        [Fact]
        public async Task ContactFormChecksTheMessageThenSendsIt()
        {
            var user = AppRun.NewUser("Ivy");
            using (var run = await OpenSettings(user))
            {
                foreach (var (entry, reason) in new[] { ("ReportBug", "TitleBugReport"), ("RequestF", "TitleNewFeature") })
                {
                    await run.Tap(run.Phraze(entry));
                    var page = run.Page<ContactPage>();
                    // Submit appears exactly once among the page's labels.
                    Assert.Single(Texts(page), run.Phraze("Submit"));
                    Assert.Contains(run.Phraze(reason), Texts(page));
                    var editor = page.Descendants().OfType<Editor>().Single();
                    // Long enough that the mail body is compared against its first
                    // MaxLength_ContactForm characters.
                    string message = entry + " " + new string('x', 300);
                    // Empty text, then two letters, then the long message: only the last is sent,
                    // and it closes the page back to settings.
                    foreach (var (text, shown) in new[] { (null, "FldIsEmpty"), ("ab", "FldIsShort"), (message, "Message_Sent") })
                    {
                        await run.Do(() => editor.Text = text);
                        Assert.Contains(run.Phraze(shown), await Shown(run, () => run.Tap(run.Phraze("Submit"))));
                    }
                    run.Page<SettingsPage>();
                    string mail;
                    // The newest mail naming this contact reason; the backend's mail list is
                    // shared, hence the lock.
                    lock (AppRun.Backend.Mails) mail = AppRun.Backend.Mails.Last(x => x.Contains("Contact form: " + run.Phraze(reason)));
                    Assert.Contains($"{user.Name} <{user.Email}>", mail);
                    Assert.Contains("device Android", mail);
                    // The body follows a blank line and is the message cut to
                    // MaxLength_ContactForm characters.
                    Assert.EndsWith("\n\n" + message.Substring(0, Keys.MaxLength_ContactForm), mail);
                }
            }
        }

        [Fact]
        public async Task NotificationsEntryFollowsThePhoneSettingAndOpensIt()
        {
            using (var run = await OpenSettings(AppRun.NewUser("Jay")))
            {
                Assert.Contains(run.Phraze("TurnOffNotif"), Texts(run.Top));
                var manager = (Android.App.NotificationManager)Android.App.Application.Context.GetSystemService(Android.Content.Context.NotificationService);
                // With notifications turned off on the phone, reopening settings shows the entry
                // in its off state.
                manager.Enabled = false;
                await run.Back();
                await run.Tap(run.Phraze("SettingsPage"));
                Assert.True(((SettingsPageVM)run.Page<SettingsPage>().BindingContext).isNotifIconOff);
                // Tapping the entry prints the intent that opens the app's details in the phone
                // settings.
                Assert.Contains("INTENT android.settings.APPLICATION_DETAILS_SETTINGS package:com.mivilia.mInventory",
                    await Shown(run, () => run.Tap(run.Phraze("TurnOnNotif"))));
            }
        }

        [Fact]
        public async Task LinksOpenAndTheAppIsShared()
        {
            using (var run = await OpenSettings(AppRun.NewUser("Kim")))
            {
                // Each entry must print an OPEN URI line with its link taken from Keys.
                foreach (var (entry, link) in new[] { ("WhatsAppGroup", Keys.WhatsAppGroup_Invite), ("YouTubeCh", Keys.Youtube_Channel),
                    ("SupportForum", Keys.AppForumLink), ("DownlGuide", Keys.AppGuideLink), ("RateAppTxt", Keys.StoreLink_Android), ("Policy", Keys.ServicePrivacyPolicyLink) })
                    Assert.Contains("OPEN URI: " + link, await Shown(run, () => run.Tap(run.Phraze(entry))));
                // Sharing prints the full app name, the sharing text and the store link.
                Assert.Contains($"SHARE: {run.Phraze("AppNameFull")} | {run.Phraze("AppNameSharing")} | {Keys.StoreLink_Android}",
                    await Shown(run, () => run.Tap(run.Phraze("ShareApp"))));
                // With sharing unsupported the app shows a notice and shares nothing; the flag is
                // set back in finally for other tests.
                CrossShare.IsSupported = false;
                try
                {
                    string shown = await Shown(run, () => run.Tap(run.Phraze("ShareApp")));
                    Assert.Contains(run.Phraze("SharingNotSupp"), shown);
                    Assert.DoesNotContain("SHARE:", shown);
                }
                finally { CrossShare.IsSupported = true; }
            }
        }

        [Fact]
        public async Task CustomNamesSaveTheValidOnesAndRenameNewPages()
        {
            using (var run = await OpenSettings(AppRun.NewUser("Lea")))
            {
                await run.Tap(run.Phraze("Customize"));
                await OpenCustomizeItem(run, 0);
                var entries = run.Page<CustomizeNames>().Descendants().OfType<Entry>().ToList();
                Assert.Equal(11, entries.Count);
                // entries[1] gets a valid name, while entries[2] gets a one-letter one.
                await run.Do(() => { entries[1].Text = "Shops"; entries[2].Text = "x"; });
                // Leaving with the back key saves: the error names the inventory field, the valid
                // accounts name is stored and the invalid one stays null.
                Assert.Contains($"{run.Phraze("Txt_ErrorMsg")}:\n {run.Phraze("dPh_Inventory")} {run.Phraze("Ph_Field")}", await Shown(run, () => HardwareBack(run)));
                Assert.Equal("Shops", run.App.AppP.Phraze_Accounts);
                Assert.Null(run.App.AppP.Phraze_Inventory);
                // run.Phraze still returns the default for this key; the new name shows on pages
                // built later, as checked below.
                Assert.Equal("Accounts", run.Phraze("Ph_Accounts"));

                await OpenCustomizeItem(run, 0);
                entries = run.Page<CustomizeNames>().Descendants().OfType<Entry>().ToList();
                await run.Do(() => { entries[1].Text = "Shops"; entries[2].Text = "Bin"; entries[4].Text = "Merchandise item"; });
                // The entry keeps 15 characters: Merchandise item has 16, so the final m is
                // dropped.
                Assert.Equal("Merchandise ite", entries[4].Text);
                Assert.DoesNotContain("ALERT", await Shown(run, () => HardwareBack(run)));
                // This time nothing is rejected; two back-key presses and one run.Back return to
                // the accounts page.
                await HardwareBack(run);
                await run.Back();
                Assert.Contains("Manage Shops", Texts(run.Page<AccountsDisplayPage>()));
                using (var again = run.Restart())
                {
                    // The custom names survive a restart: the accounts page still reads Manage
                    // Shops and the product phrase is the shortened name.
                    Assert.Contains("Manage Shops", Texts(again.Page<AccountsDisplayPage>()));
                    Assert.Equal("Merchandise ite", again.Phraze("Ph_Product"));
                }
            }
        }

        [Fact]
        public async Task AboutShowsTheBuildAndVerboseModeShowsUnknownCodes()
        {
            using (var run = await OpenSettings(AppRun.NewUser("Max")))
            {
                await run.Tap(run.Phraze("Customize"));
                await OpenCustomizeItem(run, 1);
                var cells = ((TableView)run.Page<AboutAppPage>().Content).Root.SelectMany(s => s).ToList();
                // The two entry cells show 1.0 and 1 as placeholders.
                Assert.Equal(new[] { "1.0", "1" }, cells.OfType<EntryCell>().Select(c => c.Placeholder));
                foreach (var on in new[] { false, true })
                {
                    // The switch drives AppP.VerboseMode: when on, an unknown server code is
                    // printed raw between bars; when off, the generic UnKnownError phrase is
                    // shown.
                    await run.Do(() => cells.OfType<SwitchCell>().Single().On = on);
                    Assert.Equal(on, run.App.AppP.VerboseMode);
                    string shown = await Shown(run, () => run.Do(() => run.App.Server.ProcessServerMessage(true, "Quota_Exceeded")));
                    Assert.Contains(on ? "| Quota_Exceeded |" : run.Phraze("UnKnownError"), shown);
                }
            }
        }

        [Fact]
        public async Task ANewerBuildOnTheServerAsksOnceToUpdate()
        {
            // Binding to port 0 lets the system pick a free port, which is released and then given
            // to the server.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            string url = Keys.ServiceUrlInternet;
            using (var newer = Server.Start(port, 2))
            using (var run = new AppRun())
                try
                {
                    Keys.ServiceUrlInternet = newer.BaseUrl + "getdata.php";
                    // The connection manager is rebuilt after the URL is changed.
                    await run.Do(() => run.App.Server = new ServerConnectionManager());
                    // Answers are queued in order: Update for the update prompt, which opens the
                    // store link, then Ok.
                    run.Answer("Update", "Ok");
                    // The sign-in goes on after the prompt and reports the unknown email.
                    string shown = await Shown(run, () => run.SignIn("nobody@example.com", "secret1"));
                    Assert.Contains(run.Phraze("AppUpdate_Msg"), shown);
                    Assert.Contains("OPEN URI: " + Keys.StoreLink_Android, shown);
                    Assert.Contains(run.Phraze("Email_Not_Exist"), shown);

                    shown = await Shown(run, () => run.Tap(run.Phraze("Login")));
                    Assert.Contains(run.Phraze("Email_Not_Exist"), shown);
                    // A second login reports the email again but does not ask about the update
                    // again.
                    Assert.DoesNotContain(run.Phraze("AppUpdate_Msg"), shown);
                }
                finally { Keys.ServiceUrlInternet = url; }
        }

        [Fact]
        public async Task WelcomeSlidesShowInTheCarouselAndTheLastOpensThePlaylist()
        {
            using (var run = new AppRun())
            {
                var carousel = run.Page<LoginRegPage>().Descendants().OfType<CarouselViewControl>().Single();
                var slides = carousel.ItemsSource.Cast<WelcomeCarousalItem>().ToList();
                Assert.Equal(new[] { "OrganizeYourItems", "ComplexYetSimple", "YoutubeCh" }.Select(run.Phraze), slides.Select(s => s.Title));
                foreach (var position in new[] { 0, 2 })
                {
                    // What the carousel shows at a position: its template bound to that slide
                    CarousalItem view = null;
                    // The test builds the template content itself and binds it to the slide at the
                    // carousel's position.
                    await run.Do(() => { carousel.Position = position; view = (CarousalItem)carousel.ItemTemplate.CreateContent(); view.BindingContext = slides[carousel.Position]; });
                    var title = view.Descendants().OfType<Label>().Single(x => x.Text == slides[position].Title);
                    // Fires the title's tap recognisers directly.
                    string shown = await Shown(run, () => run.Do(() => { foreach (var g in title.GestureRecognizers.OfType<TapGestureRecognizer>()) g.SendTapped(title); }));
                    // Only the last slide's title opens the channel link; the first prints
                    // nothing.
                    Assert.Equal(position == 2 ? "OPEN URI: " + Keys.Youtube_Channel : "", shown);
                }
            }
        }

        [Fact]
        public async Task ARequestRunsAloneAndTimesOutAfterItsWholeTime()
        {
            // Started but never accepting, so requests to it get no reply.
            var silent = new TcpListener(IPAddress.Loopback, 0);   // takes the connection and never answers
            silent.Start();
            var (url, seconds) = (Keys.ServiceUrlInternetDebug, Keys.ServerSecoundsTimeout);
            var user = AppRun.NewUser();
            using (var run = new AppRun())
                try
                {
                    Keys.ServiceUrlInternetDebug = $"http://127.0.0.1:{((IPEndPoint)silent.LocalEndpoint).Port}/";
                    // The debug URL points at the silent listener, and the timeout is cut to 4
                    // seconds.
                    Keys.ServerSecoundsTimeout = 4;
                    var login = new UserInfoObject { Email = user.Email, Password = user.Password, Action = Keys.ServerUserLoginKey };
                    object reply = null;
                    bool dropped = true;
                    DateTime sent = default;
                    int mark = run.OutputMark();
                    await run.Ui(() =>
                    {
                        // The first request returns the user; its success callback stores the
                        // reply, records the time in sent and starts a nested request with
                        // different arguments.
                        run.App.Server.SendServerRequest(() => { }, (m, o) =>
                        {
                            reply = o;
                            sent = DateTime.Now;
                            run.App.Server.SendServerRequest(() => { }, (m2, o2) => { }, m2 => { }, login, false, null, true);
                        }, m => { }, login, true, "User");
                        // Sent while the first request is still running, this one must be dropped,
                        // so its callback never sets dropped to false.
                        run.App.Server.SendServerRequest(() => { }, (m, o) => dropped = false, m => { }, login);
                    });
                    // Only the nested request can time out, since the first has already replied by
                    // the time it starts.
                    await AppRun.WaitFor(() => run.OutputSince(mark).Contains("Operation timed out!"), 15);
                    // More than 3.5 of the 4 seconds must pass, so the timeout covers the
                    // request's whole time.
                    Assert.True(DateTime.Now - sent > TimeSpan.FromSeconds(3.5), $"timed out after {DateTime.Now - sent}");
                    Assert.Equal((true, user.Email), (dropped, ((ReturnedUserObject)reply).data.usr_email));
                }
                finally { (Keys.ServiceUrlInternetDebug, Keys.ServerSecoundsTimeout) = (url, seconds); silent.Stop(); }
        }

        [Fact]
        public async Task ConnectionTestShowsTheDebugReplyAndTriesTheNormalPath()
        {
            using (var run = new AppRun())
            {
                await run.Tap(run.Phraze("LRWelcomeTxt2"));
                var page = run.Page<TestConnection>();
                // Try2 puts the request's JSON, with the DoSignIn action and a test email, into
                // the page's first label.
                await run.Tap("Try2");
                Assert.Contains("\"Action\": \"DoSignIn\"", Texts(page)[0]);
                Assert.Contains("\"Email\": \"hi@example.com\"", Texts(page)[0]);
                // Try1 takes the normal path, gets the invalid-request message and leaves the test
                // page open.
                Assert.Contains(run.Phraze("Invalid_Request"), await Shown(run, () => run.Tap("Try1")));
                run.Page<TestConnection>();
            }
        }
    }
}
