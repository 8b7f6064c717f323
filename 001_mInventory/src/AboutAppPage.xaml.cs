namespace mInventory {
    public partial class AboutAppPage : mInventory.BasePage {
        
        private mInventory.AboutAppPageVM binded;
        
        public AboutAppPage() {
            this.binded = base.BindingContext as mInventory.AboutAppPageVM;
            this.InitializeComponent();
        }
        
        private void Handle_OnChanged(object sender, global::Xamarin.Forms.ToggledEventArgs e) {
            global::Xamarin.Forms.SwitchCell cell = sender as global::Xamarin.Forms.SwitchCell;
            this.binded.OnVerboseSwitchChanged(cell.On);
        }
    }
}
