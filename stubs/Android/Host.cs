// Stand-in for the Android host (not available here): the app's process with its one main (UI)
// thread and message loop, the activity stack, the package's manifest and data folders, and the
// screen's dialogs answered from a queue. Everything the stand-in shows is printed to standard
// output and kept in AndroidHost.Output.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Android.App;
using Android.Content;

namespace Android.Host
{
    public static class AndroidHost
    {
        internal static Looper Loop;
        internal static readonly List<Activity> Activities = new List<Activity>();
        internal static readonly Dictionary<Type, object> Services = new Dictionary<Type, object>();
        internal static string ManifestPath, PackageName, VersionName;
        internal static Assembly HeadAssembly;
        internal static int VersionCode;
        static string savedDocuments;
        static int reportedErrors;

        /// <summary>The run's data folder: PropertyStore.json, files/ (mInvData.db3), sdcard/ (external storage); set before Start.</summary>
        public static string DataFolder { get; set; }
        /// <summary>Answers for the next dialogs: a button's text, or a prompt's text.</summary>
        public static ConcurrentQueue<string> Answers { get; } = new ConcurrentQueue<string>();
        /// <summary>Every line written to standard output since Start.</summary>
        public static List<string> Output { get; } = new List<string>();
        /// <summary>Exceptions that reached the main loop (on a phone, the app would crash).</summary>
        public static List<Exception> Errors { get; } = new List<Exception>();
        public static Activity CurrentActivity { get { lock (Activities) return Activities.LastOrDefault(); } }
        internal static string ExternalStorage => Path.Combine(DataFolder, "sdcard");

        /// <summary>Starts the main loop and the launcher activity; returns once its OnCreate has run.
        /// Environment.SpecialFolder.Personal (the app's files folder on a phone) becomes DataFolder/files:
        /// on Linux .NET takes it from XDG_DOCUMENTS_DIR, which is set for the run.</summary>
        public static void Start(Type launcherActivity)
        {
            if (Loop != null) throw new InvalidOperationException("The host is running; call Stop first.");
            if (string.IsNullOrEmpty(DataFolder)) throw new InvalidOperationException("Set AndroidHost.DataFolder before Start.");
            DataFolder = Path.GetFullPath(DataFolder);
            Directory.CreateDirectory(ExternalStorage);
            Directory.CreateDirectory(Path.Combine(DataFolder, "files"));
            ReadManifest(HeadAssembly = launcherActivity.Assembly);
            savedDocuments ??= System.Environment.GetEnvironmentVariable("XDG_DOCUMENTS_DIR") ?? "";
            System.Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", Path.Combine(DataFolder, "files"));
            ConsoleCapture.Install();
            lock (Output) Output.Clear();
            lock (Errors) { Errors.Clear(); reportedErrors = 0; }
            Answers.Clear();
            Loop = new Looper();
            Run(() =>
            {
                Android.App.Application.Context = new Android.App.Application();
                Launch(launcherActivity, new Intent("android.intent.action.MAIN"));
            }).GetAwaiter().GetResult();
        }

        /// <summary>Ends the run: the loop stops and the stand-in's state is cleared, as when the process dies.</summary>
        public static void Stop()
        {
            var loop = Loop;
            if (loop == null) return;
            if (!loop.IsCurrent) Run(Cleanup).Wait(TimeSpan.FromSeconds(10));
            else Cleanup();
            loop.Quit();
            Loop = null;
            lock (Activities) Activities.Clear();
            Services.Clear();
            Android.App.Application.Context = null;
            Xamarin.Forms.Application.SetCurrentApplication(null);
            typeof(Xamarin.Forms.MessagingCenter).GetMethod("ClearSubscribers", BindingFlags.NonPublic | BindingFlags.Static)?.Invoke(null, null);
            System.Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", savedDocuments == "" ? null : savedDocuments);
        }

        static void Cleanup()
        {
            Xamarin.Forms.Platform.Android.Screen.Detach();
            var popups = Rg.Plugins.Popup.Services.PopupNavigation.Instance;
            while (popups.PopupStack.Count > 0) popups.RemovePageAsync(popups.PopupStack[popups.PopupStack.Count - 1]);
        }

        public static Task RunAsync(Func<Task> action) => RunAsync<object>(async () => { await action(); return null; });
        public static Task<T> Run<T>(Func<T> f) => RunAsync(() => Task.FromResult(f()));
        public static Task Run(Action a) => RunAsync<object>(() => { a(); return Task.FromResult<object>(null); });

        /// <summary>Runs func on the main thread and completes with its result or exception.</summary>
        public static Task<T> RunAsync<T>(Func<Task<T>> func)
        {
            var loop = Loop ?? throw new InvalidOperationException("The host is not running.");
            var tcs = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            loop.Enqueue(async () =>
            {
                try { tcs.SetResult(await func()); }
                catch (Exception e) { tcs.SetException(e); }
            });
            return tcs.Task;
        }

        /// <summary>Completes when the main loop has nothing queued and no async void method of the app
        /// is still running (awaiting the server, a dialog...). Throws the exceptions that reached the
        /// loop since the last call, and a TimeoutException after timeout (default 60 s).</summary>
        public static async Task IdleAsync(TimeSpan? timeout = null)
        {
            var loop = Loop ?? throw new InvalidOperationException("The host is not running.");
            var idle = loop.WhenIdle();
            if (await Task.WhenAny(idle, Task.Delay(timeout ?? TimeSpan.FromSeconds(60))) != idle)
                throw new TimeoutException("The main loop is still busy: " + loop.State);
            lock (Errors)
            {
                var fresh = Errors.Skip(reportedErrors).ToList();
                reportedErrors = Errors.Count;
                if (fresh.Count > 0) throw new AggregateException("The app failed on the main thread.", fresh);
            }
        }

        public static void Print(string line) => Console.WriteLine(line);

        internal static void Crash(Exception e)
        {
            lock (Errors) Errors.Add(e);
            Print("CRASH " + e);
        }

        /// <summary>Queues a on the main loop; dropped when the host is not running (the process is gone).</summary>
        internal static void Post(Action a) => Loop?.Enqueue(a);

        /// <summary>Runs a on the main thread: now when called there, else posted.</summary>
        internal static void OnMain(Action a)
        {
            if (Loop?.IsCurrent == true) a(); else Loop?.Enqueue(a);
        }

        /// <summary>Takes the next queued answer when it is one of the choices, else the fallback.</summary>
        internal static string Answer(string fallback, params string[] choices)
        {
            var answer = fallback;
            if (Answers.TryDequeue(out var a))
            {
                if (choices == null || choices.Contains(a)) answer = a;
                else Crash(new InvalidOperationException($"Answer '{a}' is none of: {string.Join(", ", choices)}"));
            }
            Print("  ANSWER " + answer);
            return answer;
        }

        /// <summary>Creates the activity and calls its OnCreate (on the main thread).</summary>
        internal static void Launch(Type type, Intent intent)
        {
            var activity = (Activity)Activator.CreateInstance(type, true);
            activity.Intent = intent;
            lock (Activities) Activities.Add(activity);
            Print("ACTIVITY " + type.Name);
            activity.Create(null);
        }

        internal static void Finish(Activity activity)
        {
            lock (Activities) if (!Activities.Remove(activity)) return;
            Print("FINISH " + activity.GetType().Name);
        }

        internal static T Service<T>() where T : class
        {
            lock (Services)
            {
                if (!Services.TryGetValue(typeof(T), out var s)) Services[typeof(T)] = s = Activator.CreateInstance(typeof(T), true);
                return (T)s;
            }
        }

        /// <summary>Reads package, versionCode and versionName from AndroidManifest.xml beside the head's assembly.</summary>
        static void ReadManifest(Assembly head)
        {
            ManifestPath = new[] { Path.GetDirectoryName(head.Location), AppContext.BaseDirectory }
                .Select(d => Path.Combine(d ?? "", "AndroidManifest.xml")).FirstOrDefault(File.Exists)
                ?? throw new FileNotFoundException("AndroidManifest.xml is not beside " + head.Location);
            var m = XDocument.Load(ManifestPath).Root;
            XNamespace android = "http://schemas.android.com/apk/res/android";
            PackageName = (string)m.Attribute("package");
            VersionName = (string)m.Attribute(android + "versionName");
            VersionCode = (int?)m.Attribute(android + "versionCode") ?? 0;
        }

        internal static void OnPrinted(string line)
        {
            lock (Output) Output.Add(line);
        }
    }

    /// <summary>The main thread's message loop; also the thread's SynchronizationContext.</summary>
    sealed class Looper : SynchronizationContext
    {
        readonly Queue<Action> queue = new Queue<Action>();
        readonly List<TaskCompletionSource<bool>> idleWaiters = new List<TaskCompletionSource<bool>>();
        readonly Thread thread;
        bool quit, busy;
        int operations;

        public Looper()
        {
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == thread;
        public string State { get { lock (queue) return $"{queue.Count} posts queued, {operations} async operations running"; } }

        public override void Post(SendOrPostCallback d, object state) => Enqueue(() => d(state));
        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsCurrent) d(state);
            else AndroidHost.Run(() => d(state)).GetAwaiter().GetResult();
        }
        public override SynchronizationContext CreateCopy() => this;
        public override void OperationStarted() { lock (queue) operations++; }
        public override void OperationCompleted() { lock (queue) { operations--; Monitor.PulseAll(queue); } }

        public void Enqueue(Action a)
        {
            lock (queue)
            {
                if (quit) return;
                queue.Enqueue(a);
                Monitor.PulseAll(queue);
            }
        }

        public Task WhenIdle()
        {
            lock (queue)
            {
                if (quit || (queue.Count == 0 && operations == 0 && !busy)) return Task.CompletedTask;
                var tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                idleWaiters.Add(tcs);
                return tcs.Task;
            }
        }

        public void Quit()
        {
            lock (queue) { quit = true; Monitor.PulseAll(queue); ReleaseIdle(); }
            if (!IsCurrent) thread.Join(TimeSpan.FromSeconds(10));
        }

        void ReleaseIdle()
        {
            foreach (var w in idleWaiters) w.TrySetResult(true);
            idleWaiters.Clear();
        }

        void Loop()
        {
            SetSynchronizationContext(this);
            while (true)
            {
                Action a;
                lock (queue)
                {
                    busy = false;
                    while (queue.Count == 0 && !quit)
                    {
                        if (operations <= 0) ReleaseIdle();
                        Monitor.Wait(queue);
                    }
                    if (quit) return;
                    a = queue.Dequeue();
                    busy = true;
                }
                try { a(); }
                catch (Exception e) { AndroidHost.Crash(e); }
            }
        }
    }

    /// <summary>Standard output, copied line by line into AndroidHost.Output.</summary>
    sealed class ConsoleCapture : TextWriter
    {
        static ConsoleCapture installed;
        readonly TextWriter inner;
        readonly StringBuilder line = new StringBuilder();

        ConsoleCapture(TextWriter inner) { this.inner = inner; }
        public override Encoding Encoding => inner.Encoding;

        public static void Install()
        {
            if (installed != null) return;
            Console.SetOut(installed = new ConsoleCapture(Console.Out));
        }

        public override void Write(char c) => Write(c.ToString());

        public override void Write(string s)
        {
            if (string.IsNullOrEmpty(s)) return;
            List<string> done = null;
            lock (line)
            {
                foreach (var c in s)
                    if (c != '\n') line.Append(c);
                    else { (done ??= new List<string>()).Add(line.ToString().TrimEnd('\r')); line.Clear(); }
                if (done == null) return;
                foreach (var d in done) inner.WriteLine(d);
                inner.Flush();
            }
            foreach (var d in done) AndroidHost.OnPrinted(d);
        }
    }
}
