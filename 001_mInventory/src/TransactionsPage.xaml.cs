using Xamarin.Forms;

namespace mInventory {
    public partial class TransactionsPage : BasePage {
        public TransactionsPage() {
            InitializeComponent();
            Init();

            // BindingContext is set by BasePage's constructor; the footer handlers and LoadData()
            // rely on it.
            var binded = BindingContext as TransactionsPageVM;

            _pageFooter.SetBackButton(() => {
                MessagingCenter.Send<object>(this, "PresentMaster");
            });
            _pageFooter.SetRefresh(() => {
                binded.LoadItemsServer();
            });
            _pageFooter.SetExport(() => {
                binded.ExportClicked();
            });

            binded.LoadData();
        }
    }
}
