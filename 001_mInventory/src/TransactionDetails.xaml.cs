/*
 * Code-behind for the transaction details page: the constructor loads localized labels through
 * MyApp.GetPhraze into the Ph_ properties, builds the XAML, runs Init and wires the footer back
 * button to pop navigation.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using mInventory.Models;

namespace mInventory
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TransactionDetails : BasePage
    {
        public string Ph_PageTitle { get; set; }
        public string Ph_Product { get; set; }
        public string Ph_ProductQuant { get; set; }
        public string Ph_SourceInv { get; set; }
        public string Ph_ToInv { get; set; }
        public string Ph_ByUser { get; set; }
        public string Ph_OnDate { get; set; }
        public string Ph_Notes { get; set; }
        public TransactionDetails()
        {
            Ph_PageTitle = MyApp.GetPhraze("PageTitleTransDetails");
            Ph_Product = MyApp.GetPhraze("Ph_Product");
            Ph_ProductQuant = MyApp.GetPhraze("Quantity");
            Ph_SourceInv = MyApp.GetPhraze("SourceInv");
            Ph_ToInv = MyApp.GetPhraze("ToInv");
            Ph_ByUser = MyApp.GetPhraze("ByUser");
            Ph_OnDate = MyApp.GetPhraze("OnDate");
            Ph_Notes = MyApp.GetPhraze("TrNotes");

            // The phrases are assigned before the XAML is loaded; these auto-properties raise no
            // change notification, so values set after this point would not be announced to views
            // already reading them.
            InitializeComponent();
            Init();
            _pageFooter.SetBackButton(async () => await NavHelper.PopAsync());
        }
    }
}
