/*
 * Offers two test commands that post a fixed sign-in request and show the reply as indented JSON
 * in ProcessResult. Try1Command goes through MyApp.Server.SendServerRequest, where only the
 * callback taking two arguments acts; Try2Command posts directly to Keys.ServiceUrlInternetDebug
 * with Flurl.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Flurl;
using Flurl.Http;

namespace mInventory
{
    public class TestConnectionVM : BaseVM
    {        

        private string _ProcessResult;
        public string ProcessResult
        {
            get { return _ProcessResult; }
            set
            {
                SetValue(ref _ProcessResult, value);
            }
        }


        public ICommand Try1Command => new Command(() => TestConnection1());
        public ICommand Try2Command => new Command(() => TestConnection2());

        public TestConnectionVM()
        {
            
        }

        private void TestConnection1()
        {                      
            UserInfoObject NewObject = new UserInfoObject()
            {
                Email = "hi@example.com", Password = "blablabla", Action = "DoSignIn"
            };

            MyApp.Server.SendServerRequest(() => 
            { 
            },
            (message, e) => 
            { 
                // JObject.Parse throws if the message is not a JSON object, and ProcessResult then
                // stays unchanged.
                ProcessResult = JsonConvert.SerializeObject(JObject.Parse(message), Formatting.Indented);
            },
            (message) => 
            { 
            }, NewObject);        
        }

        private async void TestConnection2()
        {
            UserInfoObject NewObject = new UserInfoObject()
            {
                Email = "hi@example.com",
                Password = "blablabla",
                Action = "DoSignIn"
            };

            string url = Keys.ServiceUrlInternetDebug;
            // The timeout catch must come before FlurlHttpException, its base type; both swallow
            // the error and keep the old ProcessResult.
            try
            {
                // Untyped ReceiveJson yields a dynamic object, which is serialized back to text;
                // the timeout of 10 is in seconds.
                dynamic result = await url.WithTimeout(10).PostJsonAsync(NewObject).ReceiveJson();
                ProcessResult = JsonConvert.SerializeObject(result, Formatting.Indented);
            }
            catch (FlurlHttpTimeoutException)
            {
            }
            catch (FlurlHttpException)
            {
            }
        }
    }
}
