/*
 * Xamarin.Forms page whose XAML is compiled at build time; it only loads that layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Dropbox.Api;
using Dropbox.Api.Files;

namespace mInventory
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class DropBoxPage : BasePage
  {
    public DropBoxPage()
    {
      // Builds the XAML-declared controls, which stay null until this runs.
      InitializeComponent();
    }
  }
}
