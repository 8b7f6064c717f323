/*
 * GCM broadcast receiver that takes message, registration-callback and retry intents, only from
 * senders holding the GCM intents permission, and passes them to PushHandlerService through its
 * generic base class.
 */
using Android.Content;
using Android.App;

using Android.OS;
using Gcm.Client;



namespace mInventory.Droid
{
	//You must subclass this!
    [BroadcastReceiver(Permission = Gcm.Client.Constants.PERMISSION_GCM_INTENTS)]
	[IntentFilter(new string[] { Gcm.Client.Constants.INTENT_FROM_GCM_MESSAGE }, Categories = new string[] { "@PACKAGE_NAME@" })]
	[IntentFilter(new string[] { Gcm.Client.Constants.INTENT_FROM_GCM_REGISTRATION_CALLBACK }, Categories = new string[] { "@PACKAGE_NAME@" })]
	[IntentFilter(new string[] { Gcm.Client.Constants.INTENT_FROM_GCM_LIBRARY_RETRY }, Categories = new string[] { "@PACKAGE_NAME@" })]
	public class MyBroadcastReceiver : GcmBroadcastReceiverBase<PushHandlerService>
	{
		// The sender list has the single configured Constants.SenderID.
		public static string[] SENDER_IDS = new string[] { Constants.SenderID };

		public const string TAG = "MyBroadcastReceiver-GCM";
	}
}
