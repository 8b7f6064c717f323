/*
 * Runs one server request at a time for the UI. SendServerRequest stores the callbacks and
 * payload. StartServiceConnection then shows a busy popup, starts a timeout timer and awaits
 * ServerConnect. ProcessResult reads error, message and an optional app_vr from the reply, shows a
 * localized alert for the message, and calls the success or fail callback. An operation token, the
 * starting page id and the running flag let late replies be ignored after a timeout, a newer start
 * or a page change. The activity manager's retry resends the stored payload.
 */
using System;
using System.Threading.Tasks;
using mInventory.ViewModels;
using mInventory.Views;
using Newtonsoft.Json.Linq;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace mInventory
{
	public class ServerConnectionManager
	{
		ServerConnect _serverConnect;
		ActivityModalManager _activity;
		TimerManager _timer;

		JObject _jsonObject;
		string _jsonString;

		Action<string, object> _SuccessCallBack;
		Action<string> _CallBackFail;
		Action _TimoutCallBack;

		/// <summary>
		/// Tells ProcessResult whether to deserialize the body, and into which class name (see
		/// ServerConnect.DeserializeJString).
		/// </summary>
		bool isDeserializeNeeded;
		string deserializeClass;
		/// <summary>
		/// Stays true from StartServiceConnection until the reply is accepted, a timeout alert
		/// closes or the page changes. While it is true, new requests are dropped.
		/// </summary>
		bool _isRunningServerCall;
		public bool isRunningServerCall
		{
			get
			{
				return _isRunningServerCall;
			}
			set
			{
				_isRunningServerCall = value;
			}
		}

		/// <summary>
		/// Payload of the last request, kept so a retry can resend it.
		/// </summary>
		object SentServerObject;

		public App MyApp = Xamarin.Forms.Application.Current as App;
		/// <summary>
		/// Guards against late replies: isTimedOut marks that the timer fired, operationToken
		/// identifies the newest start, and operationPageId records the page that made it.
		/// </summary>
		bool isTimedOut;
		string operationToken;
		Guid operationPageId;

		public ServerConnectionManager()
		{
			_serverConnect = new ServerConnect();
			_activity = new ActivityModalManager();
			_timer = new TimerManager();
			// Leaving the page that started a request stops waiting for it; see
			// OnAppCurrentPageChanged.
			MyApp.Events.AppCurrentPageChangedHandler += OnAppCurrentPageChanged;
			_activity.RetryConnectionClicked += OnRetryConnectionClicked;
		}

		#region Server Connection

		/// <summary>
		/// Clears the previous reply, and returns false while a request is running so
		/// StartServiceConnection stops.
		/// </summary>
		bool InitServerCall()
		{
			bool response = true;
			_jsonString = null;
			_jsonObject = null;
			if (isRunningServerCall)
			{
				response = false;
			}

			return response;
		}
        /// <summary>
        /// Callbacks and payload are stored in fields, so a new request replaces those of the
        /// finished one, and retry resends the last payload. A request sent while one is running is
        /// dropped and leaves the running one's callbacks in place.
        /// </summary>
        public void SendServerRequest(Action _callbTimout, Action<string, object> _callbResponse, Action <string> _callbResponseFail, object _sentObject, bool deSerialize = false, string _sentObjType = null, bool isDebug = false )
        {
            if (isRunningServerCall)
                return;
            _TimoutCallBack = _callbTimout;
            _SuccessCallBack = _callbResponse;
            _CallBackFail = _callbResponseFail;
            isDeserializeNeeded = deSerialize;
            deserializeClass = _sentObjType;
            SentServerObject = _sentObject;
            StartServiceConnection(isDebug);
        }
		async void StartServiceConnection(bool isDebug=false)
		{

			// Retry comes straight here, so this check also stops a retry clicked while a call is
			// in flight.
			if (!InitServerCall())
			{
				return;
			}
			try
			{
				ActivateActivityIndicator();
            }
            catch (Exception)
            {
				//do nothing
            }
			// The start time, to the second, marks this start. A reply is dropped below if a later
			// start has replaced the token.
			string operation_token = DateTime.Now.ToString("yyyyddMHHmmss");
			operationToken = operation_token;
			operationPageId = MyApp.CurrentPage.Id;
			isRunningServerCall = true;
			isTimedOut = false;

			// If Keys.ServerSecoundsTimeout seconds pass first, OnTimerTimout runs and the reply
			// from Connect is ignored.
			_timer.StartTimout(Keys.ServerSecoundsTimeout, OnTimerTimout);

			// The app version is requested only until MyApp.gotServerAppVersion is set.
			string response  = await _serverConnect.Connect(SentServerObject, !MyApp.gotServerAppVersion, isDebug);

			// Three checks drop a reply that came too late: after the timeout, after a newer start
			// changed operationToken, or after a page change cleared isRunningServerCall.
			if (isTimedOut)
				return;
			if (operationToken != operation_token)
				return;

			if (!isRunningServerCall)
            {
				return;
            }

			_timer.StopTimer();

            if (isDebug)
            {
                // Debug mode hands the raw reply text to the success callback with "nil" and skips
                // ProcessResult and its alerts.
                _SuccessCallBack(response, "nil");
                DeactivateActivityIndicator();
                isRunningServerCall = false;
                return;
            }
            else
            {
                // Any result other than the success token, such as "Error:Timout" from
                // ServerConnect, is shown in an alert and the retry button is offered.
                if (response == Keys.SvcSuccess)
                {
                    _jsonString = _serverConnect.GetConnectionResult();
                    _jsonObject = _serverConnect.GetJsonObject();
                    // The flag is cleared before ProcessResult, so callbacks run from there can
                    // start a new request.
                    isRunningServerCall = false;
                    ProcessResult();
                }
                else
                {
                    // The alert is awaited, so the flag stays set and retry is withheld until the
                    // user dismisses it.
                    await NavHelper.DisplayAlert(MyApp.GetPhraze("ConError"), response, MyApp.GetPhraze("Ok"));
                    isRunningServerCall = false;
                    DisplayRetryButton();
                }
            }
           
        }

		public async void OnTimerTimout()
		{
			// isTimedOut is set first, so a reply arriving while the alert is open is dropped. The
			// running flag is cleared only after the alert closes.
			isTimedOut = true;
			_TimoutCallBack?.Invoke();
			await NavHelper.DisplayAlert(MyApp.GetPhraze("ConError"), "Operation timed out!", MyApp.GetPhraze("Ok"));
			isRunningServerCall = false;
			DisplayRetryButton();
		}

		public void OnAppCurrentPageChanged(object sender, EventArgs e)
		{
			// Changes that land on the page that started the call are ignored. Any other page
			// stops the wait and the timer, and the indicator is reset whether or not a call was
			// running.
			if (MyApp.CurrentPage.Id == operationPageId)
				return;

			if (isRunningServerCall)
			{
				isRunningServerCall = false;
				_timer.StopTimer();
			}
			_activity.ResetIndicator();
		}

		public async void ProcessResult()
		{
			bool error = false;
			string msg = "";
			string msg_log = null;

			try {
				// The cast throws when error is missing, and ToString throws when message is
				// missing. Either case goes to the logical-error alert and stops.
				error = (bool)_jsonObject ["error"];
				msg = _jsonObject ["message"].ToString ();
				if (_jsonObject["message_log"] != null) msg_log = _jsonObject["message_log"].ToString();

				if (_jsonObject ["app_vr"] != null)
				{
					int appVer;
					// A missing, zero or unparsable app_vr leaves appVer at 0, which is skipped.
					// For example, "57" leads to ProcessAppVersion(57).
					Int32.TryParse(_jsonObject["app_vr"].ToString(), out appVer);
                    if (appVer != 0) MyApp.ProcessAppVersion(appVer);
                }
                    
			}catch (Exception)
			{
                DeactivateActivityIndicator();
                await NavHelper.DisplayAlert(MyApp.GetPhraze("LoError"), MyApp.GetPhraze("LogicalErrUnkown"), MyApp.GetPhraze("Ok"));
				return;
			}

			// "--" means there is no message to show. Every other message is alerted before the
			// callbacks run.
			if (msg != "--")
			    await ProcessServerMessage(error, msg, msg_log);

			DeactivateActivityIndicator ();
            if (!error)
            {
                if (isDeserializeNeeded)
                {
                    // The stored raw string, not the parsed JObject, is deserialized into the
                    // class named by deserializeClass.
                    object results = _serverConnect.DeserializeJString(_jsonString, deserializeClass);
                    // A null result, from a parse error or an unknown class name, ends processing
                    // with no callback.
                    if (results == null) return;

                    // The end-of-deserialization signal goes out before the success callback
                    // receives the results.
                    _serverConnect.FireSerializationEndEvent();
                    _SuccessCallBack(msg, results);
                }
                else
                {
                    _SuccessCallBack(msg, null);
                }

            }
            else
            {
                // The fail callback receives only the message, and its alert has already been
                // shown above.
                _CallBackFail(msg);
            }

        }

		public async Task<bool> ActivateActivityIndicator()
		{
            // Each call pushes a new popup, and DeactivateActivityIndicator pops only the top one.
            Views.Popup pv = new Views.Popup(true);
            ViewModels.PopUpVM vm = pv.BindingContext as ViewModels.PopUpVM;
            
            vm.PopUpDisappearHandler += (object sender, EventArgs e) =>
                {
                };

			await PopupNavigation.Instance.PushAsync(pv, true);
			return true;
		}

		public async void DeactivateActivityIndicator()
		{
            // With no popup open, nothing is popped.
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                await PopupNavigation.Instance.PopAsync(true);
            }
        }

		public void DisplayRetryButton()
		{
			// The retry button is shown through the activity manager, whose RetryConnectionClicked
			// event leads back to StartServiceConnection.
			_activity.DisplayRetry();
		}

		public void OnRetryConnectionClicked(object sender, EventArgs e)
		{
			// Retry resends SentServerObject with isDebug false, whatever the original call used.
			StartServiceConnection();
		}

		#endregion

		#region handle server responses

		public async Task<bool> ProcessServerMessage(bool err, string msg, string log_msg = null)
		{

			string _ok = MyApp.GetPhraze("Ok");
			string _errt = MyApp.GetPhraze("Error");
			string _suc = MyApp.GetPhraze("Success");
			string _att = MyApp.GetPhraze("Attention");

            

			// Users with id 1 or 2 also see the server's log message when the reply is an error.
			if (MyApp.UserID == 1 || MyApp.UserID == 2)
			{
				if (log_msg != null & err)
					await NavHelper.DisplayAlert(MyApp.GetPhraze("LogMsg"), log_msg, _ok, null);
			}
				// Each known message key shows the localized phrase of the same name, under a
				// success, attention or error title. User_Added_ToAcc and No_Accounts_ForUser show
				// nothing.
				switch (msg)
				{
					//					REGULAR MESSAGES
					case "User_Created":
						await NavHelper.DisplayAlert (_suc, MyApp.GetPhraze ("User_Created"), _ok, null);
						break;

					case "Pass_Reset_Success":
						await NavHelper.DisplayAlert (_suc, MyApp.GetPhraze ("Pass_Reset_Success"), _ok, null);
						break;

                    case "Account_Modified":
                        await NavHelper.DisplayAlert(_suc, MyApp.GetPhraze("Account_Modified"), _ok, null);
                        break;
                    case "Account_Deleted":
                        await NavHelper.DisplayAlert(_suc, MyApp.GetPhraze("Account_Deleted"), _ok, null);
                        break;

                    case "Product_Added":
						await NavHelper.DisplayAlert (_suc, MyApp.GetPhraze ("Product_Added"), _ok, null);
						break;

                    case "Product_Modified":
                        await NavHelper.DisplayAlert(_suc, MyApp.GetPhraze("Product_Modified"), _ok, null);
                        break;

					case "Inventory_Added":
						await NavHelper.DisplayAlert (_suc, MyApp.GetPhraze ("Inventory_Added"), _ok, null);
						break;

                    case "Inventory_Modified":
                        await NavHelper.DisplayAlert(_suc, MyApp.GetPhraze("Inventory_Modified"), _ok, null);
                        break;

					case "User_Added_ToInv":
						await NavHelper.DisplayAlert (_suc, MyApp.GetPhraze ("User_Added_ToInv"), _ok, null);
						break;

					case "User_Del_Success":
						await NavHelper.DisplayAlert (_suc, MyApp.GetPhraze ("User_Del_Success"), _ok, null);
						break;

					case "Location_Deleted":
						await NavHelper.DisplayAlert (_suc, MyApp.GetPhraze ("Location_Deleted"), _ok, null);
						break;

					case "Location_Updated":
						await NavHelper.DisplayAlert (_suc, MyApp.GetPhraze ("Location_Updated"), _ok, null);
						break;

                    case "Stock_Buffered":
                        await NavHelper.DisplayAlert(_suc, MyApp.GetPhraze("Stock_Buffered"), _ok, null);
                        break;
                        
                    case "Stock_Added":
						await NavHelper.DisplayAlert (_suc, MyApp.GetPhraze ("Stock_Added"), _ok, null);
						break;
                    case "Stock_Updated":
                        await NavHelper.DisplayAlert(_suc, MyApp.GetPhraze("Stock_Updated"), _ok, null);
                        break;
                    case "Stock_Deleted":
                        await NavHelper.DisplayAlert(_suc, MyApp.GetPhraze("Stock_Deleted"), _ok, null);
                        break;
                    case "Buffer_Deleted":
						await NavHelper.DisplayAlert (_suc, MyApp.GetPhraze ("Buffer_Deleted"), _ok, null);
						break;

					case "Tr_List_Exported":
						await NavHelper.DisplayAlert (_suc, MyApp.GetPhraze ("Tr_List_Exported"), _ok, null);
						break;

					case "Message_Sent":
						await NavHelper.DisplayAlert (_suc, MyApp.GetPhraze ("Message_Sent"), _ok, null);
						break;

					case "ConfirmationSent":
						await NavHelper.DisplayAlert (_suc, MyApp.GetPhraze ("ConfirmationSent"), _ok, null);
						break;

					//					ATTENTION MESSAGES

					case "Email_Not_Exist":
						await NavHelper.DisplayAlert (_att, MyApp.GetPhraze ("Email_Not_Exist"), _ok, null);
						break;

					case "Password_Mismatch":
						await NavHelper.DisplayAlert (_att, MyApp.GetPhraze ("Password_Mismatch"), _ok, null);
						break;

					case "No_Products_ForAccount":
						await NavHelper.DisplayAlert (_att, MyApp.GetPhraze ("No_Products_ForAccount"), _ok, null);
						break;

					case "No_Inventories_ForAccount":
						await NavHelper.DisplayAlert (_att, MyApp.GetPhraze ("No_Inventories_ForAccount"), _ok, null);
						break;

					case "Email_Not_Activated":
						await NavHelper.DisplayAlert (_att, MyApp.GetPhraze ("Email_Not_Activated"), _ok, null);
						break;

					case "Product_Delete_HaveStock":
						await NavHelper.DisplayAlert (_att, MyApp.GetPhraze ("Product_Delete_HaveStock"), _ok, null);
						break;

					case "No_Transaction_Found":
						await NavHelper.DisplayAlert (_att, MyApp.GetPhraze ("No_Transaction_Found"), _ok, null);
						break;

					case "No_Locations_ForAccount":
						await NavHelper.DisplayAlert (_att, MyApp.GetPhraze ("No_Locations_ForAccount"), _ok, null);
						break;

					case "No_Transactions_ForAccount":
						await NavHelper.DisplayAlert (_att, MyApp.GetPhraze ("No_Transactions_ForAccount"), _ok, null);
						break;

					//					ERROR MESSAGES
					case "SendMail_Fail":
						await NavHelper.DisplayAlert (_errt, MyApp.GetPhraze ("SendMail_Fail"), _ok);
						break;

					case "Email_Exist":
						await NavHelper.DisplayAlert (_errt, MyApp.GetPhraze ("Email_Exist"), _ok);
						break;

					case "Empty_Required_Data":
						await NavHelper.DisplayAlert (_errt, MyApp.GetPhraze ("Empty_Required_Data"), _ok);
						break;

					case "Invalid_Request":
						await NavHelper.DisplayAlert (_errt, MyApp.GetPhraze ("Invalid_Request"), _ok);
						break;

					case "Pass_Reset_Fail":
						await NavHelper.DisplayAlert (_errt, MyApp.GetPhraze ("Pass_Reset_Fail"), _ok);
						break;
                    case "User_Added_ToAcc":
                        break;
                    case "No_Accounts_ForUser":
						break;
                    case "Account_Delete_Failed":
						await NavHelper.DisplayAlert (_errt, MyApp.GetPhraze ("Account_Delete_Failed"), _ok);
						break;

					case "Inventory_Add_Failed":
						await NavHelper.DisplayAlert (_errt, MyApp.GetPhraze ("Inventory_Add_Failed"), _ok);
						break;

					case "Inventory_Has_Stock":
						await NavHelper.DisplayAlert (_errt, MyApp.GetPhraze ("Inventory_Has_Stock"), _ok);
						break;

					case "User_NotFound_InInv":
						await NavHelper.DisplayAlert (_errt, MyApp.GetPhraze ("User_NotFound_InInv"), _ok);
						break;

					case "Inventory_not_found":
						await NavHelper.DisplayAlert (_errt, MyApp.GetPhraze ("Inventory_not_found"), _ok);
						break;

					case "Product_not_found":
						await NavHelper.DisplayAlert (_errt, MyApp.GetPhraze ("Product_not_found"), _ok);
						break;

					case "Source_inventory_not_found":
						await NavHelper.DisplayAlert (_errt, MyApp.GetPhraze ("Source_inventory_not_found"), _ok);
						break;
                    case "FromInv_To_Deduct_NegativeVal":
                        await NavHelper.DisplayAlert(_errt, MyApp.GetPhraze("FromInv_To_Deduct_NegativeVal"), _ok);
                        break;
				    case "FromInv_OutOf_Stock_NegativeVal":
                        await NavHelper.DisplayAlert(_errt, MyApp.GetPhraze("FromInv_OutOf_Stock_NegativeVal"), _ok);
                        break;
					case "FromInv_OutOf_Stock":
						await NavHelper.DisplayAlert (_errt, MyApp.GetPhraze ("FromInv_OutOf_Stock"), _ok);
						break;
                    case "TRBuffer_Not_Exist":
                        await NavHelper.DisplayAlert(_errt, MyApp.GetPhraze("TRBuffer_Not_Exist"), _ok);
                        break;


                    case "SendMail_Error":
						await NavHelper.DisplayAlert (_errt, MyApp.GetPhraze ("SendMail_Error"), _ok);
						break;
                    case "Message_Send_Fail":
                        await NavHelper.DisplayAlert(_errt, MyApp.GetPhraze("Message_Send_Fail"), _ok);
                        break;
                    case "ErrorDB":
                        // A log mentioning "Duplicate" is shown under the attention title rather
                        // than as an error.
                        if (log_msg.Contains("Duplicate"))
                        {
                            await NavHelper.DisplayAlert(_att, MyApp.GetPhraze("ErrorDB_Duplicate"), _ok);
                        }
                        else
                            await NavHelper.DisplayAlert(_errt, MyApp.GetPhraze("ErrorDB"), _ok);
                        break;
                    default:
						// An unknown key is shown raw only in verbose mode; otherwise a generic
						// phrase is shown.
						if (MyApp.AppP.VerboseMode)
							await NavHelper.DisplayAlert (_att, msg, _ok);
						else
							await NavHelper.DisplayAlert (_att, MyApp.GetPhraze ("UnKnownError"), _ok);
						break;
				}

			// Always returns true. Callers await it only to wait until the alerts are dismissed.
			return true;

		}
        
		public async Task<bool> TestInternetConn()
		{
			return await _serverConnect.TestInternet();
		}


        #endregion

    }
}
