/*
 * Add-user page: the constructor wires the footer's back and add buttons, and Init(object, string)
 * sets titles and spectator visibility by type, then forwards both arguments to the view model.
 */
using System;
using mInventory.Includes;
using mInventory.Tools;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace mInventory
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AddDelegatePage : BasePage
	{
		AddDelegatePageVM binded = null;
		public AddDelegatePage()
		{
			InitializeComponent();

			this.Init();

			// The as cast gives null for any other binding context type.
			this.binded = base.BindingContext as AddDelegatePageVM;

			_pageHeader.SetIconUser();

			this._pageFooter.SetBackButton(async () => {			  
				await NavHelper.PopAsync();
			});

			this._pageFooter.SetAdd(() => {
				binded.Add_HandleClicked();
			});
		}

		public void Init(object source_obj, string typ)
		{
			this.Init();
			// Only the exact string "Account" shows the spectator section; other values, null
			// included, hide it.
			if(typ == "Account")
			{
				this._pageHeader.SetTitleH3(MyApp.GetPhraze("PageAddAcUsrTitleH3"));
				this.SpectatorView.IsVisible = true;

			}
			else
			{
				this._pageHeader.SetTitleH3(MyApp.GetPhraze("PageAddInvUsrTitleH3"));
				this.SpectatorView.IsVisible = false;
			}
			this._pageHeader.SetTitleH1(MyApp.GetPhraze("PageAddInvUsrTitleH1"));

			this.binded.Init(source_obj, typ);
		}
	}
}
