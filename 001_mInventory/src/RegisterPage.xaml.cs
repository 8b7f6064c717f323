/*
 * Sets up the sign-up screen: it reads the bound view model, then gives the header a cloud icon
 * and a localized title and the footer back and sign-up actions, the latter running the model's
 * data check.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using mInventory.Includes;


namespace mInventory
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RegisterPage : BasePage
	{
        #region Init 
        public RegisterPage()
		{
            InitializeComponent();
            Init();

            // Captured once here, so the sign-up action uses this instance even if BindingContext
            // changes later.
            RegisterVM _binded = BindingContext as RegisterVM;

            //======[ Page Header ]==========
            _pageHeader.SetIconCloud();
            _pageHeader.SetTitleH1(MyApp.GetPhraze("PageRegHeTitle1"));

            //======[ Page Footer ]==========
            _pageFooter.SetBackButton(() => { NavHelper.PopAsync(); });
            _pageFooter.SetSignUp(() => { _binded.DataCheck(); });
        }
        #endregion
    }
}
