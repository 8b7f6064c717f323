/*
 * Shows a page for adding or editing an account. The constructor builds the view and a back button
 * that pops navigation. SetCaller must then be called with the accounts view model to choose edit
 * or add mode and wire footer buttons to the bound view model.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace mInventory
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddAccountPage: BasePage
    {
        public AddAccountPage()
        {
            InitializeComponent();

            _pageHeader.SetIconAccount();

            Init();

            _pageFooter.SetBackButton(async () =>
            {
                await NavHelper.PopAsync();
            });
        }

        public void SetCaller(AccountsPageVM obj)
        {
            // The BindingContext must already be an AddAccountPageVM, or this cast throws.
            var binded = ((AddAccountPageVM)BindingContext);
            binded.SetConditions(obj);

            if( obj.isModifyItem )
            {
                _pageHeader.SetTitleH1(MyApp.GetPhraze("PageUpdateAcHTitle"));
                // Update runs the same handler as Add in the else branch.
                _pageFooter.SetUpdate(() => {
                    binded.Add_Handle_Clicked();
                });

                _pageFooter.SetDelete(() => {
                    binded.Delete_Handle_Clicked();
                });
                _pageFooter.SetAddUser(() => {
                    binded.AddDelegate_Handle_Clicked();
                });
            }
            else
            {
                _pageHeader.SetTitleH1(MyApp.GetPhraze("PageAddAcHTitle"));
                _pageFooter.SetAdd(() => {
                    binded.Add_Handle_Clicked();
                });                
            }
        }
    }
}
