/*
 * Page that forwards footer buttons, search and appearance events to its locations view model, and
 * starts a non-forced list load when it is constructed.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace mInventory
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LocationsPage : BasePage
    {
        LocationsPageVM binded;
        bool isFirstAppear;

        public LocationsPage ()
		{
			InitializeComponent ();
			Init();
			// BindingContext must already hold a LocationsPageVM here, because every handler below
			// calls through binded.
			binded = BindingContext as LocationsPageVM;

            _pageFooter.SetBackButton(() =>
            {
                Navigation.PopAsync();
            });

            // The add button is shown only when the app rules allow adding a location.
            if (MyApp.Rules.CouldAddLocation())
                _pageFooter.SetAdd(() => binded.AddItemsTapped());

            // Refresh passes true, unlike the constructor's first load.
            _pageFooter.SetRefresh(() => binded.LoadListItems(true));

			binded.LoadListItems(false);
		}

        protected override void OnAppearing()
        {
            base.OnAppearing();
            binded.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

		void Search_Activated (object sender, System.EventArgs e)
		{
			binded.SearchTapped ();
		}
    }
}
