/*
 * Routes navigation and dialogs through Application.Current.MainPage. When it is a
 * MasterDetailPage, pushes and pops act on the Detail's navigation; otherwise they act on the main
 * page's own navigation. PushAsync keeps a static flag that drops any push requested while another
 * is still awaiting, and it can either stack a page or replace the whole Detail. The remaining
 * helpers open the master pane, show alerts and action sheets on the main page, and find the
 * topmost ContentPage.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace mInventory
{
    public static class NavHelper
    {
        /// <summary>
        /// Shared by all callers; it is true only between the start of a PushAsync and its finally
        /// block.
        /// </summary>
        private static bool isRunning = false;
        public static Page CurrentPage {
            get {
                return Application.Current.MainPage;
            }
        }

        /// <summary>
        /// Uses the main page's own navigation even for a MasterDetailPage, so the push and pop
        /// helpers check for that case before using it.
        /// </summary>
        private static INavigation Navigation {
            get {
                return CurrentPage.Navigation;
            }
        }

        public static bool IsMasterDetail {
            get {
                return CurrentPage is MasterDetailPage ? true : false;
            }
        }

        public static async Task PopAsync( ) {

            if (CurrentPage is MasterDetailPage MasterPage)
                await MasterPage.Detail.Navigation.PopAsync();
            else
                await Navigation.PopAsync();
        }


        public static async Task PopModalAsync( ) {

            if (CurrentPage is MasterDetailPage MasterPage)
                await MasterPage.Detail.Navigation.PopModalAsync();
            else
                await Navigation.PopModalAsync();

        }

        public static async Task PushModalAsync(Page page) {

            if (CurrentPage is MasterDetailPage MasterPage)
                await MasterPage.Detail.Navigation.PushModalAsync(page);
            else
                await Navigation.PushModalAsync(page);

        }

        public static async Task PushAsync(Page page, bool replaceDetail = false)
        {
            // The flag is cleared in finally, so a push that throws does not block later pushes.
            if(isRunning)
                return;


            // A second call arriving while the first is still awaiting returns at once without
            // pushing its page, so two quick requests open only one page.
            isRunning = true;

            try
            {
            // If a current page is MasterDetail then load new page into the Detail navigation
            if (CurrentPage is MasterDetailPage MasterPage)
                {
                    if (replaceDetail == false)
                    {
                        await MasterPage.Detail.Navigation.PushAsync(page);
                    }
                    else
                    {
                    // Wraps the page in a fresh NavigationPage, which discards the previous
                    // Detail's stack; this branch completes without awaiting.
                    MasterPage.Detail = new NavigationPage(page);
                }
                    // Close current selection

                    if(((App)App.Current).isPhone)
                {
                        // On phones the master pane is closed after either kind of push so the new
                        // page is in view.
                        MasterPage.IsPresented = false;  // To use with master details
                    }
            }
            else
            {
                    await Navigation.PushAsync(page);
                }
            }
            finally
            {
                isRunning = false;
            }
        }

        public static void PresentMaster(object sender) {
            // If current page is MasterDetail then present to the master
            if (CurrentPage is MasterDetailPage MasterPage)
                MasterPage.IsPresented = true;
        }

        public static async Task<bool> DisplayAlert(string _title, string _txt, string _bt1, string _bt2 = null)
        {

            // With two buttons the user's choice is returned. With one button there is no choice,
            // so the result is false.
            if (_bt2 != null) {
                   return await CurrentPage.DisplayAlert(_title, _txt, _bt1, _bt2);
            }
            else {
                   await CurrentPage.DisplayAlert(_title, _txt, _bt1);
                   return false;
            }            
        }


        /// <summary>
        /// When the main page's stack is empty, the result comes from the Detail's NavigationPage
        /// or the main page itself; otherwise it is the last stack entry. The result is null when
        /// that page is not a ContentPage.
        /// </summary>
        public static ContentPage ReturnContentPage( )
        {
            // 1. Figure out if there's main ContentPage In the stack
            ContentPage ctn_pg = null;
            if (Navigation.NavigationStack.Count == 0) {
                var currMasterPage = Xamarin.Forms.Application.Current.MainPage;
                if (currMasterPage is MasterDetailPage cMasterPage ) 
                    ctn_pg = (cMasterPage.Detail as NavigationPage)?.CurrentPage as ContentPage;
                else 
                    ctn_pg = CurrentPage as ContentPage;
            }
            else {
                // The last entry is the topmost page: with three pages on the stack, ncount is 2.
                int ncount = Navigation.NavigationStack.Count-1;
                var page_c = Navigation.NavigationStack[ncount];
                ctn_pg = page_c as ContentPage;
            }
            return ctn_pg;
        }

        public static async Task<string> DisplayActionSheet(string title, string cancel, string destruction, string[] options)
        {
            string dresult= null;
            // To hide error "Task List does not have overload for first parameter"
            if (destruction == null)
            {
                // With no destruction button, Android receives an empty string and other platforms
                // receive null.
                if (Device.RuntimePlatform == Device.Android)
                    dresult = await CurrentPage.DisplayActionSheet(title, cancel, "", options);
                else
                    dresult = await CurrentPage.DisplayActionSheet(title, cancel, null, options);
            }
            else
            {
                dresult = await CurrentPage.DisplayActionSheet(title, cancel, destruction, options);
            }
            

            // Holds the text of the button the user chose, as returned by DisplayActionSheet.
            return dresult;
        }





    }
}
