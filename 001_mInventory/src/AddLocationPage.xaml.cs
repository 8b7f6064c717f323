/*
 * Sets up a page for creating or editing a location by giving the location to the view model in
 * the binding context and wiring footer buttons to that view model's handlers; a new location gets
 * an Add button.
 */
using System;
using Xamarin.Forms;

namespace mInventory
{
    public partial class AddLocationPage : BasePage
    {
        public AddLocationPage()
        {
            InitializeComponent();
            Init();
        }

        public void Init(Location _location)
        {
            _pageHeader.SetIconLocation();

            _pageFooter.SetBackButton(async () =>
            {
                await NavHelper.PopAsync();
            });

            // BindingContext must already be an AddLocationsPageVM, or binded is null and the next
            // line throws.
            var binded = BindingContext as AddLocationsPageVM;

            binded.Init(_location);

            if (_location.isNewItem)
            {
                _pageHeader.SetTitleH1(MyApp.GetPhraze("PageNewLocTitle"));

                _pageFooter.SetAdd(() =>
                {
                    binded.Add_Handle_Clicked();
                });
            }
            else
            {
                _pageHeader.SetTitleH1(MyApp.GetPhraze("PageUpdateLocTitle"));
                // Otherwise an existing location shows only the back button.
                if (MyApp.Rules.CouldAddLocation())
                {
                    // Update calls the same handler as Add.
                    _pageFooter.SetUpdate(() =>
                    {
                        binded.Add_Handle_Clicked();
                    });

                    _pageFooter.SetDelete(() =>
                    {
                        binded.Delete_Handle_Clicked();
                    });

                    _pageFooter.SetDuplicate(() =>
                    {
                        binded.Duplicate_Handle_Clicked();
                    });
                }

            }

        }
    }
}
