// Stand-in for Xamarin.Forms.Platform.Android (not available here): a headless Forms platform.
// Nothing is rendered; pages are "shown" as Android would show them (IsPlatformEnabled,
// Appearing/Disappearing on MainPage changes, push, pop, modals and popups), and alerts, action
// sheets, prompts and OpenUri are printed and answered from AndroidHost.Answers; a shown WebView
// "navigates" to its URL (Navigating/Navigated events, nothing is fetched).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Android.Host;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static void SetFlags(params string[] flags) => Device.SetFlags(flags);

        public static void Init(Android.Content.Context activity, Android.OS.Bundle bundle)
        {
            Device.PlatformServices = new PlatformServices();
            Device.Info = new PhoneInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            Device.SetFlowDirection(FlowDirection.LeftToRight);
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemResources());
            DependencyService.RegisterSingleton<IDeserializer>(new PropertiesFile());
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }
        Application application;

        /// <summary>Like the activity's OnStart after OnCreate: sends Start, then shows MainPage.</summary>
        protected void LoadApplication(Application app)
        {
            application = app ?? throw new ArgumentNullException(nameof(app));
            Application.SetCurrentApplication(app);
            AndroidHost.Post(() => { app.SendStart(); Screen.Attach(app); });
        }

        /// <summary>The back key goes to the top page (a modal, else MainPage); unhandled, it finishes the activity.</summary>
        public override void OnBackPressed()
        {
            if (Screen.Top()?.SendBackButtonPressed() == true) return;
            base.OnBackPressed();
        }

        public override void Finish()
        {
            base.Finish();
            application?.SendSleep();
        }
    }

    /// <summary>Which pages are on screen; the diff of each change sends Appearing/Disappearing.</summary>
    static class Screen
    {
        static Application app;
        static List<Page> shown = new List<Page>();
        static readonly HashSet<Page> hooked = new HashSet<Page>();
        static readonly object token = new object();

        public static void Attach(Application a)
        {
            Detach();
            app = a;
            a.PropertyChanged += OnChanged;
            a.ModalPushed += OnModal;
            a.ModalPopped += OnModal;
            MessagingCenter.Subscribe<Page, AlertArguments>(token, Page.AlertSignalName, (p, x) => Dialogs.Alert(x));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(token, Page.ActionSheetSignalName, (p, x) => Dialogs.ActionSheet(x));
            MessagingCenter.Subscribe<Page, PromptArguments>(token, Page.PromptSignalName, (p, x) => Dialogs.Prompt(x));
            Update();
        }

        public static void Detach()
        {
            if (app == null) return;
            app.PropertyChanged -= OnChanged;
            app.ModalPushed -= OnModal;
            app.ModalPopped -= OnModal;
            MessagingCenter.Unsubscribe<Page, AlertArguments>(token, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(token, Page.ActionSheetSignalName);
            MessagingCenter.Unsubscribe<Page, PromptArguments>(token, Page.PromptSignalName);
            foreach (var p in hooked) p.PropertyChanged -= OnChanged;
            hooked.Clear();
            shown.Clear();
            app = null;
        }

        public static Page Top()
        {
            var modals = app?.NavigationProxy.ModalStack;
            return modals?.Count > 0 ? modals[modals.Count - 1] : app?.MainPage;
        }

        static void OnModal(object s, EventArgs e) => Update();
        static void OnChanged(object s, PropertyChangedEventArgs e)
        {
            if (e.PropertyName is "MainPage" or "CurrentPage" or "Detail" or "Flyout" or "Master") Update();
        }

        static void Add(List<Page> list, Page p)
        {
            if (p == null) return;
            list.Add(p);
            if (p is FlyoutPage f) { Add(list, f.Flyout); Add(list, f.Detail); }
            else if (p is IPageContainer<Page> c) Add(list, c.CurrentPage);
        }

        static bool Attached(Page p)
        {
            if (PopupNavigation.Instance.PopupStack.Contains(p)) return true;
            for (Element e = p; e != null; e = e.Parent) if (e == app) return true;
            return false;
        }

        /// <summary>Recomputes the visible pages (top of the modal stack or MainPage with their current
        /// children, plus the popups) and sends Disappearing/Appearing for what changed.</summary>
        public static void Update()
        {
            if (AndroidHost.Loop?.IsCurrent != true) { AndroidHost.OnMain(Update); return; }
            if (app == null) return;
            var now = new List<Page>();
            Add(now, Top());
            foreach (var p in PopupNavigation.Instance.PopupStack) Add(now, p);
            foreach (var p in shown.Where(p => !now.Contains(p)).Reverse().ToList())
            {
                p.SendDisappearing();
                if (!Attached(p)) p.IsPlatformEnabled = false;
            }
            var fresh = now.Where(p => !shown.Contains(p)).ToList();
            shown = now;
            foreach (var p in fresh)
            {
                if (p is FlyoutPage || p is IPageContainer<Page>) { p.PropertyChanged -= OnChanged; p.PropertyChanged += OnChanged; hooked.Add(p); }
                else Describe(p);
            }
            foreach (var p in fresh) p.IsPlatformEnabled = true;
            foreach (var p in fresh) if (shown.Contains(p)) p.SendAppearing();
            foreach (var w in fresh.Where(shown.Contains).SelectMany(p => p.Descendants().OfType<WebView>()))
            {
                w.PropertyChanged -= OnWebSource; w.PropertyChanged += OnWebSource;
                Load(w);
            }
        }

        static void OnWebSource(object s, PropertyChangedEventArgs e) { if (e.PropertyName == "Source") Load((WebView)s); }

        /// <summary>A shown WebView "loads" its URL: Navigating, then (unless cancelled) Navigated, posted like a page load.</summary>
        static void Load(WebView w) => AndroidHost.Post(() =>
        {
            if (!(w.Source is UrlWebViewSource src) || string.IsNullOrEmpty(src.Url)) return;
            AndroidHost.Print("WEBVIEW " + src.Url);
            var args = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, src, src.Url);
            w.SendNavigating(args);
            if (!args.Cancel) w.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, src, src.Url, WebNavigationResult.Success));
        });

        /// <summary>Prints the page's type and title, then the visible texts of its labels and buttons.</summary>
        static void Describe(Page p)
        {
            AndroidHost.Print($"PAGE {p.GetType().Name} \"{p.Title}\"");
            var texts = new List<string>();
            void Walk(Element e)
            {
                if (e is VisualElement v && !v.IsVisible) return;
                var t = e is Label l ? l.FormattedText?.ToString() ?? l.Text : e is Button b ? b.Text : null;
                if (!string.IsNullOrWhiteSpace(t)) texts.Add(t.Trim());
                foreach (var c in ((IElementController)e).LogicalChildren) Walk(c);
            }
            Walk(p);
            if (texts.Count > 0) AndroidHost.Print("  TEXTS " + string.Join(" | ", texts));
        }
    }

    static class Dialogs
    {
        public static void Alert(AlertArguments a)
        {
            AndroidHost.Print($"ALERT {a.Title} | {a.Message} | buttons: {string.Join(", ", new[] { a.Accept, a.Cancel }.Where(b => b != null))}");
            AndroidHost.Post(() =>
            {
                var answer = AndroidHost.Answer(a.Accept ?? a.Cancel, new[] { a.Accept, a.Cancel }.Where(b => b != null).ToArray());
                a.SetResult(a.Accept != null && answer == a.Accept);
            });
        }

        public static void ActionSheet(ActionSheetArguments a)
        {
            var buttons = (a.Buttons ?? Enumerable.Empty<string>()).Concat(new[] { a.Destruction, a.Cancel }).Where(b => !string.IsNullOrEmpty(b)).ToArray();
            AndroidHost.Print($"ACTION SHEET {a.Title} | buttons: {string.Join(", ", buttons)}");
            AndroidHost.Post(() => a.SetResult(AndroidHost.Answer(buttons.FirstOrDefault(), buttons)));
        }

        public static void Prompt(PromptArguments a)
        {
            AndroidHost.Print($"PROMPT {a.Title} | {a.Message} | initial: {a.InitialValue} | buttons: {a.Accept}, {a.Cancel}");
            AndroidHost.Post(() => a.SetResult(AndroidHost.Answer(a.InitialValue, null)));
        }
    }

    sealed class PlatformServices : IPlatformServices
    {
        static readonly HttpClient http = new HttpClient();

        public bool IsInvokeRequired => AndroidHost.Loop?.IsCurrent != true;
        /// <summary>
        /// The theme is always Light in this stub, whereas Android reports Dark when the system's
        /// night mode is on.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;
        public void BeginInvokeOnMainThread(Action action) => AndroidHost.Post(action);
        public Ticker CreateTicker() => new NoAnimationTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
        public string GetMD5Hash(string input) => GetHash(input);
        public Color GetNamedColor(string name) => Color.Default;
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => http.GetStreamAsync(uri, cancellationToken);
        /// <summary>
        /// Throws in this stub, whereas Android returns the app's isolated storage file.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("No isolated storage in the headless host.");
        /// <summary>
        /// Only prints the URI here; Android starts an activity to view it, such as a browser for a
        /// web link.
        /// </summary>
        public void OpenUriAction(Uri uri) => AndroidHost.Print("OPEN URI: " + uri);
        public void QuitApplication() => AndroidHost.CurrentActivity?.Finish();
        /// <summary>
        /// Every native view measures as zero by zero in this stub, while Android measures the
        /// rendered native view. Layouts that depend on native measurement therefore get no size
        /// here.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(Size.Zero);

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10, NamedSize.Small => 14, NamedSize.Medium => 17, NamedSize.Large => 22,
            NamedSize.Body => 16, NamedSize.Caption => 12, NamedSize.Header => 96, NamedSize.Title => 24,
            NamedSize.Subtitle => 16, _ => 14,
        };

        /// <summary>Runs the callback on the main loop every interval until it returns false or the run stops.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            var loop = AndroidHost.Loop;
            Timer timer = null;
            timer = new Timer(_ => loop.Enqueue(() =>
            {
                if (AndroidHost.Loop == loop && callback()) timer.Change(interval, Timeout.InfiniteTimeSpan);
                else timer.Dispose();
            }), null, interval, Timeout.InfiniteTimeSpan);
        }
    }

    /// <summary>Android with animations switched off: every animation completes at once.</summary>
    sealed class NoAnimationTicker : Ticker
    {
        /// <summary>
        /// Reporting the system timer as disabled makes Forms finish each animation at once. On
        /// Android, animations run frame by frame.
        /// </summary>
        public override bool SystemEnabled => false;
        protected override void EnableTimer() { }
        protected override void DisableTimer() { }
    }

    sealed class PhoneInfo : DeviceInfo
    {
        public PhoneInfo() { CurrentOrientation = DeviceOrientation.Portrait; }
        /// <summary>
        /// Fixed 1080 by 1920 portrait pixels at a 2.625 scale, so the scaled size is about 411 by
        /// 731 units (1080 / 2.625 and 1920 / 2.625). Android reads the real display metrics and
        /// follows orientation changes.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(1080 / ScalingFactor, 1920 / ScalingFactor);
        public override double ScalingFactor => 2.625;
    }

    sealed class SystemResources : ISystemResourcesProvider
    {
        /// <summary>
        /// An empty dictionary, so the Device.Styles keys such as TitleStyle find no style here. On
        /// Android, this provider fills them from the theme's text appearances.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>Application.Properties in DataFolder/PropertyStore.json, each value with its type name
    /// so that it comes back with its type (int, bool, string...).</summary>
    sealed class PropertiesFile : IDeserializer
    {
        static string FilePath => Path.Combine(AndroidHost.DataFolder, "PropertyStore.json");
        record Entry(string Type, JsonElement Value);

        /// <summary>
        /// Properties are read from a JSON file in DataFolder in this stub; Android keeps them in a
        /// file in the app's isolated storage.
        /// </summary>
        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            IDictionary<string, object> d = new Dictionary<string, object>();
            if (File.Exists(FilePath))
                foreach (var kv in JsonSerializer.Deserialize<Dictionary<string, Entry>>(File.ReadAllText(FilePath)))
                    d[kv.Key] = kv.Value.Value.Deserialize(Type.GetType(kv.Value.Type, true));
            return Task.FromResult(d);
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            var d = properties.Where(kv => kv.Value != null).ToDictionary(kv => kv.Key, kv =>
            {
                var t = kv.Value.GetType();
                return new Entry(t.Assembly == typeof(int).Assembly ? t.FullName : t.AssemblyQualifiedName, JsonSerializer.SerializeToElement(kv.Value, t));
            });
            File.WriteAllText(FilePath + ".tmp", JsonSerializer.Serialize(d, new JsonSerializerOptions { WriteIndented = true }));
            File.Move(FilePath + ".tmp", FilePath, true);
            return Task.CompletedTask;
        }
    }
}
