/*
 * Posts request objects as JSON to the service URL and keeps the response body in a field, which
 * callers read afterwards through GetConnectionResult or GetJsonObject. Connect clears that state,
 * can add an fAction asking for the app version, and returns only a status string.
 * DeserializeJString turns a body into a typed result chosen by name. TestInternet checks general
 * reachability on its own.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Flurl.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace mInventory
{
	public class ServerConnect
	{
		string Url;
		HttpResponseMessage _connectionResponse;
		string _responseJson;
		JObject _jsonParsed;
		bool IsProduction;
		bool isConnectionError;
		App MyApp = Xamarin.Forms.Application.Current as App;


        public ServerConnect()
        {

            // Url is chosen once per instance: the internet service address in production,
            // otherwise a local address picked by the runtime platform.
            IsProduction = true;

            if (IsProduction) Url = Keys.ServiceUrlInternet;
            else
            {
                switch (Xamarin.Forms.Device.RuntimePlatform)
                {
                    case "Android":
                        Url = Keys.ServiceUrlLocalDroid;
                        break;

                    case "iOS":
                        Url = Keys.ServiceUrlLocaliOS;
                        break;
                }
            }
        }


        //This is the Async Function where data is SENT and RETRIEVED from the Application Service.
        public async Task<string> Connect(Object obj, bool getAppVersion, bool isDebug)
        {
            MyApp.ResetJsonObjDeserializedHandler();
            isConnectionError = false;
            // The body is cleared, so a failed call leaves it empty, and GetConnectionResult then
            // replaces it with an error JSON.
            _responseJson = "";
            string Result = "";


            Url = isDebug ? Keys.ServiceUrlInternetDebug : Url;

            // Asks the server for its newest app build (app_vr) too, as the overload below does.
            if (getAppVersion)
            {
                // JObject.FromObject builds a JSON tree from obj so one property can be added. Add
                // throws if obj already has fAction, and that happens outside the try below.
                JObject tempJson = JObject.FromObject(obj);
                tempJson.Add("fAction", Keys.ServerReturnAppVersion);
                obj = tempJson;
            }

            try
            {
                // Flurl posts obj as JSON with a 20-second timeout and reads the body as text. It
                // raises FlurlHttpException for non-success status codes by default, and the
                // catches below map failures to "Error:" strings.
                _responseJson = await Url.WithTimeout(20).PostJsonAsync(obj).ReceiveString();
                // In debug mode the raw body is returned as the result instead of the success
                // token.
                if (isDebug)
                    Result = _responseJson;
                else
                    Result = Keys.SvcSuccess;
            }
            catch (Flurl.Http.FlurlHttpTimeoutException)
            {
                // This catch must come before the general one, because FlurlHttpTimeoutException
                // is a subclass of FlurlHttpException.
                isConnectionError = true;
                Result = "Error:Timout";
            }
            catch (Flurl.Http.FlurlHttpException httpEx)
            {
                isConnectionError = true;
                Result = "Error:" + httpEx.Message;
            }

            return Result;
        }

        /// <summary>
        /// Posts through HttpClient and only checks the status code. It never stores the body, so
        /// GetConnectionResult afterwards returns the error placeholder.
        /// </summary>
        public async Task<string> Connect(Object obj, bool getAppVersion)
		{
			MyApp.ResetJsonObjDeserializedHandler();
			isConnectionError = false;
			_responseJson = "";
			string Result = "";
            string json_obj = JsonConvert.SerializeObject(obj);

            if (getAppVersion)
            {
                JObject tempJson = JObject.Parse(json_obj);
                tempJson.Add("fAction", Keys.ServerReturnAppVersion);
                json_obj = JsonConvert.SerializeObject(tempJson);
            }

            try {
				using (HttpClient _client = new HttpClient()) {
					_connectionResponse = await _client.PostAsync(Url, new StringContent(json_obj, System.Text.Encoding.UTF8, "application/json"));
					if (_connectionResponse.IsSuccessStatusCode) {
						isConnectionError = false;
						Result = Keys.SvcSuccess;
					} else {
						isConnectionError = true;
						Result = Keys.SvcFail;
					}
				}
			} catch (Exception y) {
				isConnectionError = true;
				Result = "Error:" + y.Message;
			}
			return Result;
		}

		public string GetConnectionResult([CallerMemberName] string callerName = null, [CallerFilePath] string callerSource = null)
		{
			// An empty body is replaced by an error JSON, so GetJsonObject always gets parseable
			// text.
			if (_responseJson.Length <= 0) _responseJson = "{\"error\":\"true\",\"message\":\"Server Connection Error!\"}";
			return _responseJson;
		}

		#region Server Responese Handling

		public JObject GetJsonObject()
		{
			JObject jsonObj = new JObject();

			try {
				// Parse failures become an object holding error "true" and the exception message,
				// so callers get a JObject either way.
				_jsonParsed = JObject.Parse (_responseJson);
				jsonObj = _jsonParsed;
			} catch (Exception y) {
				jsonObj = new JObject (new JProperty ("error", "true"), new JProperty ("message", y.Message));
			}

			return jsonObj;
		}

		public void FireSerializationEndEvent()
		{
			MyApp.FireJsonObjDeserialized ();
		}

		public object DeserializeJString(string _json_str, string _base_class)
		{
			object obj = null;

			try {
				// Example: "Return_Inventory" yields a BaseReturnInventory. A null or unlisted
				// name yields null without parsing.
				if (_base_class != null) {
					switch (_base_class) {
						case "User":
							obj = JsonConvert.DeserializeObject<ReturnedUserObject> (_json_str);
							break;
						case "Return_Account":
							obj = JsonConvert.DeserializeObject<BaseReturnAccount> (_json_str);
							break;

						case "Return_Inventory":
							obj = JsonConvert.DeserializeObject<BaseReturnInventory> (_json_str);
							break;

						case "Return_Product":
							obj = JsonConvert.DeserializeObject<BaseReturnProduct> (_json_str);
							break;

						case "Return_Location":
							obj = JsonConvert.DeserializeObject<BaseReturnLocation> (_json_str);
							break;

						case "Return_Transaction":
							obj = JsonConvert.DeserializeObject<BaseTRReturnObject>(_json_str);
							break;
					}
				}
				return obj;
			} catch (Exception) {
				// On bad JSON the user sees an alert and null is returned, which ProcessResult
				// treats as a reason to stop.
				MyApp.MainPage.DisplayAlert ("Error!", "Data parsing error!. Contact Admin", "Ok");
				return obj;
			}



		}

		
		#endregion

		public async Task<bool> TestInternet()
		{
			using (var client = new HttpClient())
			{
				try
				{
					// Reachability is judged by a 200 response from a public site. Any exception
					// counts as no connection.
					client.BaseAddress = new Uri("http://www.google.com");
					HttpResponseMessage responseGetting = await client.GetAsync("/");
					if (responseGetting.IsSuccessStatusCode  && responseGetting.StatusCode == System.Net.HttpStatusCode.OK)
						return true;
					return false;
				}
				catch (Exception)
				{
					return false;
				}
			}

		}
}
}
