// Stand-in for the Android halves of the head's packages (not available here): the Gcm.Client
// push client and the WindowsAzure.Messaging hub (plain stand-ins that register, record and
// deliver on AndroidHost's main loop), Plugin.Permissions, and the Init calls of FFImageLoading,
// CarouselView.FormsPlugin and Rg.Plugins.Popup (the last one makes popups show like pages).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Host;
using Android.OS;
using Rg.Plugins.Popup.Services;

namespace Gcm.Client
{
    public static class Constants
    {
        public const string PERMISSION_GCM_INTENTS = "com.google.android.c2dm.permission.SEND";
        public const string INTENT_FROM_GCM_MESSAGE = "com.google.android.c2dm.intent.RECEIVE";
        public const string INTENT_FROM_GCM_REGISTRATION_CALLBACK = "com.google.android.c2dm.intent.REGISTRATION";
        public const string INTENT_FROM_GCM_LIBRARY_RETRY = "com.google.android.gcm.intent.RETRY";
        public const string EXTRA_REGISTRATION_ID = "registration_id";
        public const string EXTRA_UNREGISTERED = "unregistered";
        public const string EXTRA_ERROR = "error";
    }

    public static class GcmClient
    {
        /// <summary>The stand-in device always has the push service.</summary>
        public static void CheckDevice(Context context) { }

        /// <summary>Throws when the manifest lacks the permissions a GCM app must declare.</summary>
        public static void CheckManifest(Context context)
        {
            XNamespace android = "http://schemas.android.com/apk/res/android";
            var declared = XDocument.Load(AndroidHost.ManifestPath).Descendants("uses-permission").Select(e => (string)e.Attribute(android + "name")).ToList();
            foreach (var p in new[] { "com.google.android.c2dm.permission.RECEIVE", context.PackageName + ".permission.C2D_MESSAGE" })
                if (!declared.Contains(p)) throw new InvalidOperationException("Application does not define permission " + p);
        }

        /// <summary>Registers with the push service: a new registration id comes back to the head's
        /// GcmServiceBase (OnRegistered) through its receiver, on the main loop.</summary>
        public static void Register(Context context, params string[] senderIds)
        {
            AndroidHost.Print("GCM REGISTER " + string.Join(",", senderIds));
            var id = "gcm-" + Guid.NewGuid().ToString("N");
            Deliver(context, new Intent(Constants.INTENT_FROM_GCM_REGISTRATION_CALLBACK).PutExtra(Constants.EXTRA_REGISTRATION_ID, id));
        }

        /// <summary>Delivers an intent from the push service (e.g. INTENT_FROM_GCM_MESSAGE with extras
        /// "title", "message") to the head's GcmBroadcastReceiverBase subclass, on the main loop.</summary>
        public static void Deliver(Context context, Intent intent)
        {
            var receiver = AndroidHost.HeadAssembly.GetTypes().FirstOrDefault(t => !t.IsAbstract && t.BaseType is { IsGenericType: true } b
                && b.GetGenericTypeDefinition() == typeof(GcmBroadcastReceiverBase<>))
                ?? throw new InvalidOperationException("The app has no GcmBroadcastReceiverBase<T> subclass.");
            AndroidHost.Post(() => ((BroadcastReceiver)Activator.CreateInstance(receiver)).OnReceive(context, intent));
        }
    }

    public abstract class GcmBroadcastReceiverBase<T> : BroadcastReceiver where T : GcmServiceBase
    {
        public override void OnReceive(Context context, Intent intent) => AndroidHost.Service<T>().Handle(intent);
    }

    public abstract class GcmServiceBase : Android.App.IntentService
    {
        protected GcmServiceBase(params string[] senderIds) { }

        internal void Handle(Intent intent)
        {
            var extras = intent.Extras ?? new Bundle();
            if (intent.Action == Constants.INTENT_FROM_GCM_MESSAGE) OnMessage(this, intent);
            else if (intent.Action != Constants.INTENT_FROM_GCM_REGISTRATION_CALLBACK) return;
            else if (extras.GetString(Constants.EXTRA_ERROR) is string error)
            {
                if (error != "SERVICE_NOT_AVAILABLE") OnError(this, error);
                else if (OnRecoverableError(this, error)) AndroidHost.Print("GCM RETRY later: " + error);
            }
            else if (extras.GetString(Constants.EXTRA_UNREGISTERED) is string old) OnUnRegistered(this, old);
            else OnRegistered(this, extras.GetString(Constants.EXTRA_REGISTRATION_ID));
        }

        protected abstract void OnMessage(Context context, Intent intent);
        /// <summary>For SERVICE_NOT_AVAILABLE: true lets the client retry later.</summary>
        protected virtual bool OnRecoverableError(Context context, string errorId) => true;
        protected abstract void OnError(Context context, string errorId);
        protected abstract void OnRegistered(Context context, string registrationId);
        protected abstract void OnUnRegistered(Context context, string registrationId);
    }
}

namespace WindowsAzure.Messaging
{
    public class Registration
    {
        public string NotificationHubPath { get; set; }
        public string PNSHandle { get; set; }
        public IList<string> Tags { get; set; }
    }

    public class NotificationHub : Java.Lang.Object
    {
        /// <summary>The hubs' registrations: one per hub and push handle, the latest tags.</summary>
        public static List<Registration> Registrations { get; } = new List<Registration>();
        readonly string path;

        public NotificationHub(string notificationHubPath, string connectionString, Context context)
        {
            if (string.IsNullOrEmpty(notificationHubPath) || string.IsNullOrEmpty(connectionString)) throw new ArgumentException("Hub path and connection string are required.");
            path = notificationHubPath;
        }

        public Registration Register(string pnsHandle, params string[] tags)
        {
            var r = new Registration { NotificationHubPath = path, PNSHandle = pnsHandle, Tags = tags.ToList() };
            lock (Registrations)
            {
                Registrations.RemoveAll(x => x.NotificationHubPath == path && x.PNSHandle == pnsHandle);
                Registrations.Add(r);
            }
            AndroidHost.Print($"HUB REGISTER {path} {pnsHandle} tags: {string.Join(",", tags)}");
            return r;
        }
    }
}

namespace Plugin.Permissions
{
    public class PermissionsImplementation
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();
        /// <summary>Completes pending permission requests; the stand-in's app never has one pending.</summary>
        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults) { }
    }
}

namespace FFImageLoading.Forms.Platform
{
    public static class CachedImageRenderer
    {
        /// <summary>Registers the image renderer; nothing is rendered here.</summary>
        public static void Init(bool? enableFastRenderer) { }
    }
}

namespace CarouselView.FormsPlugin.Android
{
    public static class CarouselViewRenderer
    {
        /// <summary>Registers the carousel renderer; nothing is rendered here.</summary>
        public static void Init() { }
    }
}

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        /// <summary>Follows the popup stack: pushed popups are shown (platform-enabled, Appearing) over the pages.</summary>
        public static void Init(Context context, Bundle bundle)
        {
            var nav = PopupNavigation.Instance;
            nav.Pushed -= Changed; nav.Popped -= Changed;
            nav.Pushed += Changed; nav.Popped += Changed;
        }

        static void Changed(Pages.PopupPage page) => Xamarin.Forms.Platform.Android.Screen.Update();
    }
}
