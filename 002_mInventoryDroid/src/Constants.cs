namespace mInventory.Droid
{
	/// <summary>
	/// SenderID is used both by the push service base and by the broadcast receiver.
	/// </summary>
	public static class Constants
	{
		//These constants need to be filled in
		public const string SenderID = "YOUR_GCM_SENDER_ID"; // Google API Project Number	
        public const string ListenConnectionString = "YOUR_NOTIFICATION_HUB_LISTEN_CONNECTION_STRING";
        public const string NotificationHubName = "YOUR_NOTIFICATION_HUB_NAME";
	}
}
