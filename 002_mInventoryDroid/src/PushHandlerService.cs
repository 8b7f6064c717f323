/*
 * Android service that handles GCM callbacks: an incoming message becomes a system notification,
 * and registration and unregistration results go to MainActivity.instance. The registration id is
 * kept in a static property so other code can read it after OnRegistered runs. The constructor
 * passes Constants.SenderID to the base class, matching the receiver's sender list.
 */
using System;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using Gcm.Client;
using WindowsAzure.Messaging;

namespace mInventory.Droid
{
    //You must subclass this!
	[Service]
	//IntentService is a base class for Services that handle asynchronous requests (expressed as Intents) on demand. 
	public class PushHandlerService : GcmServiceBase
	{
        /// <summary>
        /// Set only in OnRegistered, so it stays null until the first registration callback.
        /// </summary>
        public static string RegistrationID { get; private set; }
		private NotificationHub Hub { get; set; }
		public PushHandlerService() : base(Constants.SenderID)

        { }
		//This method fires, when the device is receiving the notification
		protected override void OnMessage(Context context, Intent intent)
		{
            StringBuilder message = new StringBuilder();
            // Every extra is collected as a key=value line so that a message without a "message"
            // extra can still be shown.
            if (intent != null && intent.Extras != null)
            {

                foreach (var key in intent.Extras.KeySet())
                {
                    message.AppendLine(key + "=" + intent.Extras.Get(key).ToString());
                }

            }

            // Null-conditional access leaves these null when the intent or its extras are missing,
            // which leads to the fallback notification.
            string messageText = intent?.Extras?.GetString("message");
            string messageTitle = intent?.Extras?.GetString("title");
            // With extras title=Stock and message=Low the notification reads Stock / Low; with
            // only other keys it reads "Unknown message details" and the dumped list.
            if (!string.IsNullOrEmpty(messageText))
            {
                createNotification(messageTitle, messageText);
            }
            else
            {
                createNotification("Unknown message details", message.ToString());
            }

        }

        protected override bool OnRecoverableError(Context context, string errorId)
        {
            return base.OnRecoverableError(context, errorId);
        }



        protected override   void OnError(Context context, string errorId)
        {
        }

		// This method fires the 1st time, when we are registering the device in the background.
		protected override   void OnRegistered(Context context, string registrationId)
		{
            try
            {
                // The id is stored before the activity call, so it is kept even if that call
                // throws, because exceptions here are swallowed.
                RegistrationID = registrationId;
                var activity = MainActivity.instance;
                activity.RegisteredGCM(context, registrationId);
            }
            catch (Exception)
            {
            }
        }
		//This method fires when you unregister the device with the GCM servers
		protected override void OnUnRegistered(Context context, string registrationId)
		{
            var activity = MainActivity.instance;
            activity.UnRegisteredGCM();
        }

		void createNotification(string title, string desc)
		{
            NotificationManager notificationManager = this.GetSystemService(Context.NotificationService) as NotificationManager;
            // This is the intent of PendingIntent
            Intent intent = new Intent(this, typeof(MainActivity));
            // Tapping the notification opens MainActivity.
            PendingIntent pendingIntent = PendingIntent.GetActivity(this, 0, intent, 0);

            Notification notification = new Notification.Builder(this)
                                                       .SetContentTitle(title)
                                                       .SetContentText(desc)
                                                       .SetContentIntent(pendingIntent)
                                                       .SetOngoing(false)
                                                       .SetSmallIcon(17301647)
                                                       .SetSound(Android.Media.RingtoneManager.GetDefaultUri(Android.Media.RingtoneType.Notification))
                                                       .Build();

            // The fixed id 1 makes each new message replace the previous notification instead of
            // stacking.
            notificationManager.Notify(1, notification);
        }

        protected void dialogNotify(string title, string message)
		{
			// The dialog is built on the UI thread with the activity as its context, so
			// MainActivity.instance must exist.
			MainActivity.instance.RunOnUiThread(() =>
			{
				AlertDialog.Builder dlg = new AlertDialog.Builder(MainActivity.instance);
				AlertDialog alert = dlg.Create();
				alert.SetTitle(title);
				alert.SetButton("Ok", (s, ev) =>
				{
					alert.Dismiss();
				});
				alert.SetMessage(message);
				alert.Show();
			});
		}
	}
}
