/*
 * Configures the main master-detail page. SetParent must run before ConfigurePage, which reads
 * _Parent. On a phone, it builds a black overlay. On iOS it also swaps that overlay in as the
 * current detail page's content while the menu is shown, restoring the saved content when the menu
 * closes. On other devices, the menu is put in split mode.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Share;
using Plugin.Share.Abstractions;
using System;
using System.Runtime.CompilerServices;

namespace mInventory
{
    /// <summary>
    /// MAIN PAGE VIEW-MODEL-----
    /// </summary>
    public class mInventoryPageVM : BaseVM
    {
        //  vars

        private mInventoryPage _Parent;

        public mInventoryPageVM(){

        }

        public void SetParent(MasterDetailPage _parent){
            // This explicit cast throws if the page is not an mInventoryPage.
            _Parent = (mInventoryPage) _parent;
        }

        public void ConfigurePage(){

            if(MyApp.isPhone)
            {
                BuildContent();
                if(Device.RuntimePlatform == "iOS")
                    _Parent.IsPresentedChanged += SetDimming;
            }

            else
                _Parent.MasterBehavior = MasterBehavior.Split;
        }

        // DIMMING BACKGROUND
        
        private View PreviousContent;
        /// <summary>
        /// Built once by BuildContent and reused on every menu opening, so the same overlay moves
        /// in and out of whichever page is current.
        /// </summary>
        private View DimmingContent;
        private Color origContentBgColor;

        private void BuildContent()
        {
            var grid_1 = new Grid();

            var _dimmingContent = new BoxView{ Color = Color.Black};
                _dimmingContent.Opacity =100;

            grid_1.Children.Add(_dimmingContent,0,0);

            DimmingContent = grid_1;
        }

        public void SetDimming(object sender, EventArgs e)
        {

            var CurrContent = ((NavigationPage)_Parent.Detail).CurrentPage;
            var _curPage = (ContentPage)CurrContent; // NECESSARY -> will return out MainHomePage
            
                if (_Parent.IsPresented)
                {
                    // The page's own content is saved before the overlay replaces it, and it is
                    // put back on close.
                    PreviousContent = _curPage.Content;

                    _curPage.Content = DimmingContent;

                    origContentBgColor = CurrContent.BackgroundColor;
                    CurrContent.Opacity = 0;

                    CurrContent.FadeTo(0.5, 250);
                }
                else
                {
                    // Content is restored only while the overlay is still in place, so a page
                    // whose content changed while the menu was open keeps the new content.
                    if (_curPage.Content.Id == DimmingContent.Id)
                    {
                        _curPage.Content = PreviousContent;

                        CurrContent.FadeTo(1, 250);
                    }
                }
        }
    }
}
