/*
 * Gives the home page the selected account's summary and the texts for its labels and navigation
 * buttons. All values are read once, in the constructor, from MyApp.SelectedAccount and the phrase
 * keys. With no account selected, the account fields keep their defaults. Each of the four
 * commands posts a Navigate message over MessagingCenter carrying a section name. The page change
 * is left to whichever subscriber handles that message.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using System.Windows.Input;

namespace mInventory
{
    public class MainHomeVM : BaseVM
    {
        // Vars

        public string AccountName{get;set;}
        /// <summary>
        /// Stays at DateTime's default, MinValue, when no account is selected.
        /// </summary>
        public DateTime AccountCreationDate{get;set;}
        public string AccountCreatorName{get;set;}
        /// <summary>
        /// Holds display text, not a number. For example, a total of 3 gives "3", a space, the
        /// Ph_Inventory text and "/s".
        /// </summary>
        public string AccountTotalInv{get;set;}
        public string AccountTotalProducts{get;set;}

        // Phrazes
        public string Phraze_PTitle { get; set; }
        public string Phraze_PtxtYouRViewAcc { get; set; }
        public string Phraze_CreatedOn { get; set; }
        public string Phraze_Creator { get; set; }
        public string Phraze_TotInv { get; set; }
        public string Phraze_TotProducts { get; set; }

        // nav buttons
        public string Phraze_Accounts { get; set; }
        public string Phraze_Invs { get; set; }
        public string Phraze_Products { get; set; }
        public string Phraze_Product { get; set; }
        public string Phraze_Trans { get; set; }

        public MainHomeVM()
        {
            Phraze_PTitle= MyApp.GetPhraze("PageTitleHome");
            Phraze_PtxtYouRViewAcc= MyApp.GetPhraze("YouArVieAcc");
            Phraze_CreatedOn= MyApp.GetPhraze("CreatedOn");
            Phraze_Creator= MyApp.GetPhraze("Creator");
            Phraze_TotInv= MyApp.GetPhraze("TotInv");
            Phraze_TotProducts= MyApp.GetPhraze("TotPr");

            Phraze_Accounts= MyApp.GetPhraze("Ph_Accounts");
            Phraze_Invs= MyApp.GetPhraze("Ph_Inventories");
            Phraze_Product= MyApp.GetPhraze("Ph_Product");
            Phraze_Products= MyApp.GetPhraze("Ph_Products");
            Phraze_Trans= MyApp.GetPhraze("Ph_Transactions");

            if(MyApp.SelectedAccount != null)
            {
                AccountName = MyApp.SelectedAccount.ac_name;
                AccountCreationDate = MyApp.SelectedAccount.ac_creation_date;
                AccountCreatorName = MyApp.SelectedAccount.ac_creator_name;
                // Each total is followed by its unit word and a "/s" suffix.
                AccountTotalInv = MyApp.SelectedAccount.ac_total_inv +" "+MyApp.GetPhraze("Ph_Inventory")+"/s";
                AccountTotalProducts = MyApp.SelectedAccount.ac_total_pr +" "+MyApp.GetPhraze("Ph_Product")+"/s";
            }
        }

        // Command handlers
        public ICommand AccountsCommand
        {
            // Each get builds a new Command.
            get{ 
                return new Command(Accounts_Handle_Tapped);
            }
        }
        public ICommand InventoriesCommand
        {
            get{ 
                return new Command(Inventories_Handle_Tapped);
            }
        }
        public ICommand ProductsCommand
        {
            get{ 
                return new Command(Products_Handle_Tapped);
            }
        }
        public ICommand TransactionsCommand
        {
            get{ 
                return new Command(Transactions_Handle_Tapped);
            }
        }

        /// <summary>
        /// The name sent must match a section the Navigate subscriber knows. MainMasterVM sends the
        /// same names.
        /// </summary>
        void Accounts_Handle_Tapped()
        {
            MessagingCenter.Send<object, string>(this, "Navigate", "Accounts");
        }

        void Inventories_Handle_Tapped()
        {
            MessagingCenter.Send<object, string>(this, "Navigate", "Inventories");
        }

        void Products_Handle_Tapped()
        {
            MessagingCenter.Send<object, string>(this, "Navigate", "Products");
        }

        void Transactions_Handle_Tapped()
        {
            MessagingCenter.Send<object, string>(this, "Navigate", "Transactions");
        }
    }
}
