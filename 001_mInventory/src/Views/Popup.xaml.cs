/*
 * Popup page bound to its own PopUpVM, which it tells when the page disappears so subscribers
 * learn the popup closed; a constructor flag can stop background taps from closing it.
 */
using mInventory.ViewModels;
using Rg.Plugins.Popup.Pages;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace mInventory.Views
{
    public partial class Popup : PopupPage
    {
        private PopUpVM binded;
        private bool disableBackgroundClick = false;

        public Popup()
        {
            this.binded = new PopUpVM();
            // The view model exists before InitializeComponent, so XAML bindings find it
            // immediately.
            BindingContext = this.binded;
            InitializeComponent();

            this.ConstructElelments();
        }

        public Popup(bool _disable_background) : this()
        {
            // Runs after the parameterless constructor via this(), so the view model is already
            // bound.
            this.disableBackgroundClick = _disable_background;
        }

        private void ConstructElelments()
        {
            ActivityIndicator ac = new ActivityIndicator()
            {
                IsRunning = true
            };

            ac.Margin = new Thickness(20);

            var label = new Label()
            {
                Text = "hellow"
            };
        }

        protected override void OnDisappearing()
        {

            this.binded.OnDisappearing();
            base.OnDisappearing();
        }

        protected override bool OnBackgroundClicked()
        {
            // Returning false keeps the popup open on a background tap.
            if (this.disableBackgroundClick)
                return false;

            return base.OnBackgroundClicked();
        }
    }
}
