/*
 * Wires the settings page's footer buttons: back shows the master menu or returns to the main
 * page, sign-out hands off to the page's view model, and terms opens the privacy policy link.
 */
using Microsoft.AppCenter.Analytics;
using ReusbaleCodes;
using ReusbaleCodes.Controls;
using ReusbaleCodes.CustomControls;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace mInventory
{
    public partial class SettingsPage : BasePage
    {

        SettingsPageVM binded;
        public SettingsPage()
        {
            InitializeComponent();
            Init();

            // Cached here so the sign-out handler below can reach the view model.
            binded = (BindingContext as SettingsPageVM);
             _pageFooter.SetBackButton(() => {
            // In master-detail layouts a message asks a subscriber to present the master menu
            // instead of navigating.
            if (NavHelper.IsMasterDetail)
                MessagingCenter.Send<object>(this, "PresentMaster");
            else
            {
                MyApp.NavigateMainPage("FirstPageAfterLogin");
            }
            });

             _pageFooter.SetSignOut(() =>  {
                binded.Signout_Handle_Clicked();
             });
             _pageFooter.SetTerms(() =>  {

                    Device.OpenUri(new System.Uri(Keys.ServicePrivacyPolicyLink));
             });

        }

    }
}
