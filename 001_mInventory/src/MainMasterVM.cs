/*
 * Backs the side menu. It copies the user's name, email and registration date from MyApp, picks
 * background colours by device type, and loads the menu texts. Values are read only at
 * construction. Every menu command goes through NavigateTo, which posts the same Navigate message
 * that MainHomeVM uses, with a section name such as Home or Settings.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Windows.Input;

namespace mInventory
{
    // Main Page Body View Model
    public class MainMasterVM : BaseVM
    {
        // text vars
        public string UserName { get; set; }
        public string UserEmail { get; set; } 
        public string RegDate { get; set; }

        // Props
        public Color PageBackground { get; set; }
        public Color StripBackground { get; set; }

        // Phrazes
        public string Phraze_Joined  { get; set; }
        public string Phraze_Home { get; set; }
        public string Phraze_Accounts { get; set; }
        public string Phraze_Inventories { get; set; }
        public string Phraze_Products { get; set; }
        public string Phraze_Trans { get; set; }
        public string Phraze_Settings { get; set; }
        
        public MainMasterVM() : base()
        {
            UserName = MyApp.UserName;
            UserEmail = MyApp.UserEmail;
            RegDate = MyApp.UserRegDate;

            // On a phone, the page is white and the strip is GrayGrade4. Otherwise, both colours
            // are looked up by key in Application.Current.Resources and cast to Color.
            if(MyApp.isPhone)
            {
                // On phone
                PageBackground = Color.White;
                StripBackground = (Color)Application.Current.Resources["GrayGrade4"];
            }
            else
            {
                // On Desktop
                PageBackground = (Color)Application.Current.Resources["GrayGrade4"];
                StripBackground = (Color)Application.Current.Resources["GrayGrade4_2"];
            }

            // Joined with no separator, so any space must come from the UsrJoinedIn text itself.
            Phraze_Joined= MyApp.GetPhraze("UsrJoinedIn")+RegDate;
            Phraze_Home= MyApp.GetPhraze("MenuItemHome");
            Phraze_Accounts= MyApp.GetPhraze("Ph_Accounts");
            Phraze_Inventories= MyApp.GetPhraze("Ph_Inventories");
            Phraze_Products= MyApp.GetPhraze("Ph_Products");
            Phraze_Trans= MyApp.GetPhraze("Ph_Transactions");
            Phraze_Settings= MyApp.GetPhraze("Ph_Settings");
        }

        // Command handlers
        public ICommand HomeCommand
        {
            get{ 
                return new Command(()=>{NavigateTo("Home");});
            }
        }

        public ICommand AccountsCommand
        {
            get{ 
                return new Command(()=>{NavigateTo("Accounts");});
            }
        }

        public ICommand InventoriesCommand
        {
            get{ 
                return new Command(()=>{NavigateTo("Inventories");});
            }
        }

        public ICommand ProductsCommand
        {
            get{ 
                return new Command(()=>{NavigateTo("Products");});
            }
        }

        public ICommand TransactionsCommand
        {
            get{ 
                return new Command(()=>{NavigateTo("Transactions");});
            }
        }

        public ICommand SettingsCommand
        {
            get{ 
                return new Command(()=>{NavigateTo("Settings");});
            }
        }

        /// <summary>
        /// Public, so code outside the menu can trigger the same navigation by section name.
        /// </summary>
        public void NavigateTo(string _page)
        {
            MessagingCenter.Send<object, string>(this, "Navigate", _page);
        }
    }
}
