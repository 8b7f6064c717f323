using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.Host;
using InventoryServer;
using mInventory;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace mInventory.Tests
{
    /// <summary>
    /// One run of the app as the launcher starts it: the server stand-in in this process, the app's
    /// server URLs pointed at it, a data folder of its own, and SplashActivity on the Android host
    /// stand-in.
    /// </summary>
    public sealed class AppRun : IDisposable
    {
        static readonly Lazy<Server> server = new Lazy<Server>(() =>
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return Server.Start(port);
        });
        public static Server Backend => server.Value;

        public string DataFolder { get; }
        public App App => App.Instance;

        public AppRun(string dataFolder = null)
        {
            DataFolder = dataFolder ?? Directory.CreateTempSubdirectory("minv-").FullName;
            Keys.ServiceUrlInternet = Backend.BaseUrl + "getdata.php";
            Keys.ServiceUrlInternetDebug = Backend.BaseUrl + "test.php";
            AndroidHost.DataFolder = DataFolder;
            AndroidHost.Start(typeof(Droid.SplashActivity));
            WaitFor(() => Application.Current is App app && app.MainPage != null).Wait();
            Idle().Wait();
        }

        /// <summary> Stops this run and starts the app again on the same data </summary>
        public AppRun Restart()
        {
            AndroidHost.Stop();
            return new AppRun(DataFolder);
        }

        public void Dispose() => AndroidHost.Stop();

        public Task Idle() => AndroidHost.IdleAsync();

        public Task Ui(Action a) => AndroidHost.Run(a);
        public Task<T> Ui<T>(Func<T> f) => AndroidHost.Run(f);

        /// <summary> Runs the action on the main thread, then waits until the app is idle again </summary>
        public async Task Do(Action a)
        {
            await AndroidHost.Run(a);
            await Idle();
        }

        /// <summary> The answers (button or text) for the next dialogs, in order </summary>
        public void Answer(params string[] answers)
        {
            foreach (var a in answers) AndroidHost.Answers.Enqueue(a);
        }

        /// <summary> The page the user sees: the top modal, else the current page of the navigation </summary>
        public Page Top
        {
            get
            {
                Page main = App.MainPage;
                if (main.Navigation.ModalStack.Count > 0) return main.Navigation.ModalStack.Last();
                if (main is MasterDetailPage md) main = md.Detail;
                return main is NavigationPage nav ? nav.CurrentPage : main;
            }
        }

        public T Page<T>() where T : Page => Assert.IsType<T>(Top);

        public static IEnumerable<Element> Descendants(Element e)
        {
            yield return e;
            foreach (var c in ((IElementController)e).LogicalChildren)
                foreach (var d in Descendants(c))
                    yield return d;
        }

        /// <summary> Taps the button, or the tappable view (footer icon), that shows the caption </summary>
        public Task Tap(string caption, Page on = null) => Do(() =>
        {
            var views = Descendants(on ?? Top).OfType<View>().ToList();
            var button = views.OfType<Button>().FirstOrDefault(b => b.Text == caption);
            if (button != null)
            {
                ((IButtonController)button).SendClicked();
                return;
            }
            var view = views.Last(v => v.GestureRecognizers.OfType<TapGestureRecognizer>().Any()
                                       && Descendants(v).OfType<Label>().Any(l => l.Text == caption));
            foreach (var g in view.GestureRecognizers.OfType<TapGestureRecognizer>())
                g.SendTapped(view);
        });

        /// <summary> The rows of the page's list as the list shows them (their cells are made on first look) </summary>
        public Task<List<View>> RowViews(Page on = null) => Ui(() => Cells(on ?? Top).Select(c => ((ViewCell)c).View).ToList());

        /// <summary> The texts of the labels in the view </summary>
        public static List<string> Texts(Element e) => Descendants(e).OfType<Label>().Select(l => l.Text).ToList();

        /// <summary> Taps the back button of the page footer </summary>
        public Task Back() => Do(() =>
        {
            var frame = Descendants(Descendants(Top).OfType<Includes.PageFooter>().Last()).OfType<Frame>().Last(f => f.GestureRecognizers.Count > 0);
            foreach (var g in frame.GestureRecognizers.OfType<TapGestureRecognizer>()) g.SendTapped(frame);
        });

        /// <summary> The cells the list view of the page makes for its items </summary>
        public static IList<Cell> Cells(Page page) => ((ITemplatedItemsView<Cell>)Descendants(page).OfType<ListView>().First()).TemplatedItems.ToList();

        static IEnumerable<string> Texts(Cell c) => Texts(((ViewCell)c).View);

        /// <summary> The rows of the visible page's list, each as the texts its labels show, joined by " | " </summary>
        public Task<List<string>> Rows() => Ui(() => Cells(Top).Select(c => string.Join(" | ", Texts(c))).ToList());

        /// <summary> Taps the list row that shows the text; with icon, taps the row's tappable icon instead </summary>
        public Task TapRow(string text, bool icon = false) => Do(() =>
        {
            var list = Descendants(Top).OfType<ListView>().First();
            var cells = Cells(Top);
            var cell = cells.First(c => Texts(c).Contains(text));
            if (!icon)
            {
                list.NotifyRowTapped(cells.IndexOf(cell), cell);
                return;
            }
            var view = Descendants(((ViewCell)cell).View).OfType<View>().First(v => v.GestureRecognizers.Any());
            foreach (var g in view.GestureRecognizers.OfType<TapGestureRecognizer>()) g.SendTapped(view);
        });

        /// <summary> Types the text into the entry that shows the placeholder </summary>
        public Task Fill(string placeholder, string text) =>
            Do(() => Descendants(Top).OfType<Entry>().First(e => e.Placeholder == placeholder).Text = text);

        public string Phraze(string key) => App.GetPhraze(key);

        public int OutputMark() { lock (AndroidHost.Output) return AndroidHost.Output.Count; }

        /// <summary> What the host printed since the mark (alerts, links, notifications) </summary>
        public string OutputSince(int mark)
        {
            lock (AndroidHost.Output) return string.Join("\n", AndroidHost.Output.Skip(mark));
        }

        public static async Task WaitFor(Func<bool> condition, int seconds = 30)
        {
            for (int i = 0; i < seconds * 20; i++)
            {
                if (condition()) return;
                await Task.Delay(50);
            }
            throw new TimeoutException("Condition not met");
        }

        /// <summary> Signs in from the welcome page as a user would </summary>
        public async Task SignIn(string email, string password)
        {
            await Tap(Phraze("Login"));
            Page<LoginPage>();
            await Fill(Phraze("FL_Email"), email);
            await Fill(Phraze("FL_Password"), password);
            await Tap(Phraze("Login"));
        }

        /// <summary> Taps the account on the accounts page, which opens its home and menu </summary>
        public async Task OpenAccount(string name)
        {
            var accounts = (AccountsPageVM)Page<AccountsDisplayPage>().BindingContext;
            await Do(() => accounts.ItemClickedCommand.Execute(accounts.ItemsList.Single(a => a.ac_name == name)));
            Page<MainHome>();
        }

        /// <summary> The side menu of the account home </summary>
        public Page Menu => ((MasterDetailPage)App.MainPage).Master;

        /// <summary> Sends one request to the server stand-in, as another device of a user would </summary>
        public static JObject Call(object request) => JObject.Parse(Backend.Handle(JsonConvert.SerializeObject(request)));

        public static int UserId(string email) => Backend.Data.UserByEmail(email).Id;

        /// <summary> A new account of the user, made on the server; returns its id </summary>
        public static int NewAccount(string email, string name)
        {
            Call(new { Action = "Add_Account", AcName = name, AcDetail = "details of " + name, ID = UserId(email) });
            lock (Backend.Data) return Backend.Data.Accounts.Last(a => a.Name == name).Id;
        }

        /// <summary> A new user, registered and activated on the server, with a unique email </summary>
        public static (string Name, string Email, string Password) NewUser(string name = "Tester")
        {
            string email = $"{name.ToLower()}{Guid.NewGuid().ToString("N").Substring(0, 8)}@example.com";
            Backend.Handle($"{{\"Action\":\"Register\",\"Name\":\"{name}\",\"Email\":\"{email}\",\"Password\":\"secret1\"}}");
            Activate(email);
            return (name, email, "secret1");
        }

        public static void Activate(string email)
        {
            string mail;
            lock (Backend.Mails) mail = Backend.Mails.Last(m => m.StartsWith("To: " + email) && m.Contains("/verify?"));
            string link = Regex.Match(mail, @"http\S+/verify\?\S+").Value;
            using (var http = new HttpClient())
                http.GetAsync(link).Result.EnsureSuccessStatusCode();
        }
    }
}
