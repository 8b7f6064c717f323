using Xamarin.Forms;

namespace mInventory {
    public partial class AboutAppPage : BasePage {
        
        private AboutAppPageVM binded;
        
        public AboutAppPage() {
            // The view model is taken from BindingContext at construction, before the XAML loads.
            binded = BindingContext as AboutAppPageVM;
            InitializeComponent();
        }
        
        private void Handle_OnChanged(object sender, ToggledEventArgs e) {
            SwitchCell cell = sender as SwitchCell;
            // The sender must be a SwitchCell; its new On state goes to the view model.
            binded.OnVerboseSwitchChanged(cell.On);
        }
    }
}
