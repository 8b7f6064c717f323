/*
 * Builds the login page and wires its header and footer. Back pops the page, while sign-in and
 * reset-password call dataCheck and resetDataCheck on the page's LoginVM.
 */
using Autofac;
using DLToolkit.Forms.Controls;
using FFImageLoading.Svg.Forms;
using FFImageLoading.Transformations;
using mInventory.Helpers;
using mInventory.Includes;
using mInventory.Models;
using Plugin.Media.Abstractions;
using Rg.Plugins.Popup.Pages;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace mInventory
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LoginPage : BasePage
	{
		public LoginPage()
		{
			InitializeComponent();
			Init();

			// The footer callbacks below capture this reference, so they act on the view model
			// held at construction.
			LoginVM _binded = this.BindingContext as LoginVM;
            //Wire up things
            _pageHeader.SetIconCloud();
            _pageHeader.SetTitleH1(MyApp.GetPhraze("PageLoginHTitle"));

            _pageFooter.SetBackButton(async () =>
            {
                await NavHelper.PopAsync();
            });

            _pageFooter.SetSignIn(() => {
                _binded.dataCheck();
            });

            _pageFooter.SetResetPass(() => {
                _binded.resetDataCheck();
            });

		}
	}
}
