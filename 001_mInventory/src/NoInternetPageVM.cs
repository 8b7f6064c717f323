/*
 * Supplies the no-internet message, read from the NoInternetMsg phrase at construction, and a
 * RetryCommand bound to OnRetry.
 */
using Xamarin.Forms;
using System.Windows.Input;
using Newtonsoft.Json;

namespace mInventory
{
    public class NoInternetPageVM : BasePage
    {
        public string Ph_NoInternetMsg {get;set;}

        public ICommand RetryCommand
        {
            get{
                return new Command(OnRetry);
            }
        }

        public NoInternetPageVM()
        {
            Ph_NoInternetMsg = MyApp.GetPhraze("NoInternetMsg");
        }

        public void OnRetry()
        {
        }
    }
}
