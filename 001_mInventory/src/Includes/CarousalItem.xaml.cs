/*
 * Lets a carousel item's title open its bound item's link on tap, re-wiring the tap each time the
 * binding context changes.
 */
using System;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace mInventory.Includes
{
    public partial class CarousalItem : Grid
    {
        public CarousalItem()
        {
            InitializeComponent();

            this.BindingContextChanged += OnBindingChange;
        }

        public void OnBindingChange(object sender, EventArgs e)
        {
            // Clearing first stops recognizers piling up across context changes and leaves a
            // linkless title untappable.
            TitleLabel.GestureRecognizers.Clear();
            WelcomeCarousalItem wcli = (this.BindingContext as WelcomeCarousalItem);
            if ( wcli != null && wcli.TitleLink != null)
            {
                TapGestureRecognizer tap = new TapGestureRecognizer();
                tap.Tapped += OnTitleTapped;
                tap.NumberOfTapsRequired = 1;
                TitleLabel.GestureRecognizers.Add(tap);
            }

        }

        public void OnTitleTapped(object sender, EventArgs e)
        {
            // Reads the link from the current context at tap time.
            Device.OpenUri(new Uri((this.BindingContext as WelcomeCarousalItem).TitleLink));
        }
    }
}
