using System;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace mInventory
{
    /// <summary>
    /// The user's side of a server call that failed or timed out: offers to send it again.
    /// </summary>
    public class ActivityModalManager
    {
        public App MyApp = Application.Current as App;

        /// <summary> Raised when the user chose to send the request again </summary>
        public event EventHandler RetryConnectionClicked;

        private bool isRetryShown;

        /// <summary> A page change drops the call left behind: its busy popup is closed </summary>
        public async void ResetIndicator()
        {
            for (int i = PopupNavigation.Instance.PopupStack.Count; i > 0; i--)
                await PopupNavigation.Instance.PopAsync(false);
        }

        public async void DisplayRetry()
        {
            if (isRetryShown)
                return;
            isRetryShown = true;
            bool retry = await NavHelper.DisplayAlert(MyApp.GetPhraze("ConError"), MyApp.GetPhraze("DispRetryErr"),
                MyApp.GetPhraze("Retry"), MyApp.GetPhraze("Cancel"));
            isRetryShown = false;
            if (retry)
                RetryConnectionClicked?.Invoke(this, EventArgs.Empty);
        }
    }
}
