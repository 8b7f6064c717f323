// Stand-in for Mono.Android (the Android API bindings, not available here): the Android.* and
// Java.* members the head calls. Activities run on AndroidHost's main loop; the package data come
// from the head's AndroidManifest.xml; storage folders lie under AndroidHost.DataFolder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.Host;
using Android.OS;

namespace Java.Lang
{
    public class Object
    {
        public static explicit operator string(Object o) => o?.ToString();
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path) { Path = path; }
        public string Path { get; }
        public override string ToString() => Path;
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public class GeneratedEnumAttribute : Attribute { }

    public static class ResourceIdManager
    {
        /// <summary>Library resource ids need no update: the head's ids are final.</summary>
        public static void UpdateIdValues() { }
    }
}

namespace Android.Util
{
    public class DisplayMetrics
    {
        /// <summary>
        /// These are fixed values in this stub; on Android the display metrics describe the actual
        /// device screen.
        /// </summary>
        public int WidthPixels { get; } = 1080;
        public int HeightPixels { get; } = 1920;
        public float Density { get; } = 2.625f;
    }
}

namespace Android.Widget
{
    /// <summary>The head imports Android.Widget and calls nothing from it.</summary>
    public class Toast { }
}

namespace Android.Graphics
{
    /// <summary>The head imports Android.Graphics and calls nothing from it.</summary>
    public class Bitmap : Java.Lang.Object { }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string text;
        Uri(string text) { this.text = text; }
        public static Uri Parse(string text) => new Uri(text);
        public override string ToString() => text;
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";
    }
}

namespace Android.Media
{
    public enum RingtoneType { Notification = 2 }

    public static class RingtoneManager
    {
        public static Android.Net.Uri GetDefaultUri(RingtoneType type) =>
            Android.Net.Uri.Parse("content://settings/system/" + type.ToString().ToLowerInvariant() + "_sound");
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public ICollection<string> KeySet() => values.Keys;
        public object Get(string key) => values.TryGetValue(key, out var v) ? v : null;
        public string GetString(string key) => Get(key)?.ToString();
        public void PutString(string key, string value) => values[key] = value;
    }

    /// <summary>External storage is the folder "sdcard" of the run's data folder.</summary>
    public static class Environment
    {
        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(AndroidHost.ExternalStorage);
    }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();
    }
}

namespace Android.Content.PM
{
    [Flags] public enum ConfigChanges { Orientation = 128, ScreenSize = 1024 }
    public enum Permission { Denied = -1, Granted = 0 }
    [Flags] public enum PackageInfoFlags { }

    public class PackageInfo : Java.Lang.Object
    {
        public string VersionName { get; internal set; }
        public int VersionCode { get; internal set; }
    }

    /// <summary>Knows the one installed package: the head's, from its AndroidManifest.xml.</summary>
    public class PackageManager : Java.Lang.Object
    {
        public class NameNotFoundException : Exception { public NameNotFoundException(string name) : base(name) { } }

        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            if (packageName != AndroidHost.PackageName) throw new NameNotFoundException(packageName);
            return new PackageInfo { VersionName = AndroidHost.VersionName, VersionCode = AndroidHost.VersionCode };
        }
    }
}

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string NotificationService = "notification";
        static readonly Res.Resources resources = new Res.Resources();

        public virtual string PackageName => AndroidHost.PackageName;
        public PackageManager PackageManager { get; } = new PackageManager();
        public Res.Resources Resources => resources;

        /// <summary>
        /// Any name other than the notification service gives null in this stub, whereas Android
        /// returns its system service for each name it knows.
        /// </summary>
        public Java.Lang.Object GetSystemService(string name) =>
            name == NotificationService ? AndroidHost.Service<Android.App.NotificationManager>() : null;

        public void StartActivity(Type type) => StartActivity(new Intent(this, type));

        /// <summary>An intent naming an activity starts it after the current message (and finishes a
        /// NoHistory caller); any other intent is printed.</summary>
        public virtual void StartActivity(Intent intent)
        {
            if (intent.Component == null) { AndroidHost.Print($"INTENT {intent.Action} {intent.Data}"); return; }
            if (this is Android.App.Activity a && a.GetType().GetCustomAttribute<Android.App.ActivityAttribute>()?.NoHistory == true) a.Finish();
            AndroidHost.Post(() => AndroidHost.Launch(intent.Component, intent));
        }
    }

    public class Intent : Java.Lang.Object
    {
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) : this(action) { Data = uri; }
        public Intent(Context context, Type type) { Component = type; }
        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public Type Component { get; }
        public Bundle Extras { get; private set; }
        public Intent PutExtra(string key, string value) { (Extras ??= new Bundle()).PutString(key, value); return this; }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class BroadcastReceiverAttribute : Attribute { public string Permission { get; set; } }

    public class DialogClickEventArgs : EventArgs { }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ServiceAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
        public string[] Categories { get; set; }
    }

    public class Application : Context
    {
        public static Context Context { get; internal set; }
    }

    public class Activity : Context
    {
        public Intent Intent { get; set; }
        internal void Create(Bundle state) => OnCreate(state);
        protected virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual void OnBackPressed() => Finish();
        public virtual void Finish() => AndroidHost.Finish(this);
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Permission[] grantResults) { }

        /// <summary>Runs now on the main thread, else posts to it.</summary>
        public void RunOnUiThread(Action action) => AndroidHost.OnMain(action);
    }

    public class Service : Context { }
    public abstract class IntentService : Service { }

    public enum PendingIntentFlags { }

    public class PendingIntent : Java.Lang.Object
    {
        public Intent Intent { get; private set; }
        /// <summary>
        /// This stub ignores the context, the request code and the flags and always wraps a new
        /// PendingIntent. Android uses these to match and reuse or update an existing pending
        /// intent.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) =>
            new PendingIntent { Intent = intent };
    }

    public class Notification : Java.Lang.Object
    {
        public string Title { get; private set; }
        public string Text { get; private set; }
        public PendingIntent ContentIntent { get; private set; }

        public class Builder : Java.Lang.Object
        {
            readonly Notification n = new Notification();
            public Builder(Context context) { }
            public Builder SetContentTitle(string title) { n.Title = title; return this; }
            public Builder SetContentText(string text) { n.Text = text; return this; }
            public Builder SetContentIntent(PendingIntent intent) { n.ContentIntent = intent; return this; }
            /// <summary>
            /// The ongoing flag, small icon and sound are ignored by this stub, unlike Android's
            /// builder, which stores them on the notification.
            /// </summary>
            public Builder SetOngoing(bool ongoing) => this;
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetSound(Android.Net.Uri sound) => this;
            public Notification Build() => n;
        }
    }

    /// <summary>The status bar: posted notifications are printed and kept by id.</summary>
    public class NotificationManager : Java.Lang.Object
    {
        /// <summary>The user's "show notifications" switch for the app (settings screen).</summary>
        public bool Enabled { get; set; } = true;
        public Dictionary<int, Notification> Active { get; } = new Dictionary<int, Notification>();
        public bool AreNotificationsEnabled() => Enabled;

        public void Notify(int id, Notification notification)
        {
            lock (Active) Active[id] = notification;
            AndroidHost.Print($"NOTIFICATION {id}: {notification.Title} | {notification.Text}" + (Enabled ? "" : " (hidden: notifications are off)"));
        }
    }

    public class Dialog : Java.Lang.Object
    {
        /// <summary>
        /// This stub's Dismiss does nothing, while Android's removes the dialog from the screen.
        /// </summary>
        public virtual void Dismiss() { }
    }

    /// <summary>Shown by printing it; the button is taken from AndroidHost.Answers (else the first one).</summary>
    public class AlertDialog : Dialog
    {
        readonly List<(string text, EventHandler<DialogClickEventArgs> handler)> buttons = new List<(string, EventHandler<DialogClickEventArgs>)>();
        string title, message;

        public void SetTitle(string title) => this.title = title;
        public void SetMessage(string message) => this.message = message;
        public void SetButton(string text, EventHandler<DialogClickEventArgs> handler) => buttons.Add((text, handler));

        public void Show()
        {
            AndroidHost.Print($"DIALOG {title} | {message} | buttons: {string.Join(", ", buttons.Select(b => b.text))}");
            AndroidHost.Post(() =>
            {
                if (buttons.Count == 0) return;
                var answer = AndroidHost.Answer(buttons[0].text, buttons.Select(b => b.text).ToArray());
                var i = buttons.FindIndex(b => b.text == answer);
                buttons[i].handler?.Invoke(this, new DialogClickEventArgs());
            });
        }

        public class Builder : Java.Lang.Object
        {
            public Builder(Context context) { }
            public AlertDialog Create() => new AlertDialog();
        }
    }
}
