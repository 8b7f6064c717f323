using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace mInventory
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ContactPage : BasePage
    {
		public ContactPage()
		{
			InitializeComponent();
		}
		/// <summary>
		/// Init expects the BindingContext to already be a ContactPageVM; otherwise the Submit
		/// handler and the view-model setup hit a null reference.
		/// </summary>
		public void Init(string reason = "", Action callback = null)
		{
			string title = "";  //title at the top of the page

			ContactPageVM binded = this.BindingContext as ContactPageVM;

			// Any reason other than empty, "bug" or "idea" leaves the title empty and does not set
			// a header icon.
			switch (reason)
			{
				// The plain contact form (no reason) shows the form icon.
				case null:
				case "":
					title = "";
					_pageHeader.SetIconForm();
					break;
				case "bug":
					title = MyApp.GetPhraze("TitleBugReport");
					_pageHeader.SetIconBug();
					break;
				case "idea":
					title = MyApp.GetPhraze("TitleNewFeature");
					_pageHeader.SetIconNewFeature();
					break;
			}

			_pageHeader.SetTitleH1(title);
			_pageHeader.SetTitleH3(MyApp.GetPhraze("ContactPageTitleH3"));

			// Submit is handled by the view model, which also receives the reason and callback
			// below.
			_pageFooter.SetSubmit(()=> binded.OnSubmit());
			_pageFooter.SetBackButton(async ()=> await NavHelper.PopAsync());

			//set view model

			binded.Init(reason, callback);
		}
	}
}
