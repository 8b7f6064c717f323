/*
 * Answers permission questions from the selected account's level_id, and for some checks an
 * inventory's lvl_id. It also sets per-user limits from UserID. Lower positive levels grant more.
 * Adding or editing inventories needs account level 1 to 3; adding products, locations or
 * account-wide stock needs 1 to 4. Stock checks on one inventory accept either account level 1 to
 * 3 or that inventory's own lvl_id of 1 to 3. Edit and buffer checks reuse the matching add
 * checks.
 */
using System;
using Xamarin.Forms;

namespace mInventory
{
    public class RulesManager
    {
        /// <summary>
        /// A missing SelectedAccount counts as level 0, which fails every check below that needs a
        /// positive level.
        /// </summary>
        private int AccountLevel
        {
            get
            {
                int level = 0;
                if (MyApp.SelectedAccount != null && MyApp.SelectedAccount.level_id != 0)
                {
                    level = MyApp.SelectedAccount.level_id;
                }
                return level;
            }
        }

        public App MyApp = Application.Current as App;

        private int unlimited = 100000;

        public RulesManager()
        {
        }

        public Boolean InvCouldViewMe(int level)
        {
            // Reads SelectedAccount directly, so it must not be null. The account level alone
            // passes at 1 to 3 or above 4; otherwise the given level must be 1 to 4. For example,
            // account 4 with level 5 gives false, and account 4 with level 2 gives true.
            if ((MyApp.SelectedAccount.level_id > 0 && MyApp.SelectedAccount.level_id < 4) || MyApp.SelectedAccount.level_id > 4)
            {
                return true;
            }
            else if (level > 0 && level < 5)
            {
                return true;
            }

            return false;
        }

        public Boolean CouldAddInventory()
        {
            if (AccountLevel > 0 && AccountLevel < 4)
            {
                return true;
            }
            return false;
        }

        public Boolean CouldAddProduct()
        {
            if (AccountLevel > 0 && AccountLevel < 5)
            {
                return true;
            }
            return false;
        }

        public Boolean CouldAddLocation()
        {
            if (AccountLevel > 0 && AccountLevel < 5)
            {
                return true;
            }
            return false;
        }

        public Boolean CouldEditInventory()
        {
            return CouldAddInventory();
        }

        public Boolean CouldAddStock_Account()
        {
            if (AccountLevel > 0 && AccountLevel < 5)
            {
                return true;
            }
            return false;
        }

        public Boolean CouldAddStock(Inventory Inv)
        {
            // Needs non-null SelectedAccount and Inv. For example, account level 4 with inventory
            // lvl_id 2 passes, and account 4 with lvl_id 4 fails.
            if (MyApp.SelectedAccount.level_id > 0 && MyApp.SelectedAccount.level_id < 4)
            {
                return true;
            }
            else if (Inv.lvl_id > 0 && Inv.lvl_id < 4)
            {
                return true;
            }

            return false;
        }

        public Boolean CouldEditStock(Inventory Inv)
        {
            return CouldAddStock(Inv);
        }

        public Boolean CouldEditAccount(int level)
        {
            // With the Keys limit at 2, levels 1 and 2 pass and 3 fails.
            if (level <= Keys.Rules_AccUsers_MaxLevelAccountEdit)
            {
                return true;
            }
            return false;
        }

        public Boolean CouldResolveInvBuffer(Inventory Inv)
        {
            return CouldAddStock(Inv);
        }

        public int MaxAccountsCount() //Rules for accounts. 
        {
            //Unlimited for user 1 and 2
            if (MyApp.UserID == 1 || MyApp.UserID == 2)
            {
                return unlimited;
            }

            return 3; //Max accounts per user.
        }

        public int MaxUsersPerInv() //Rules for users per inventory
        {
            if (MyApp.UserID == 1 || MyApp.UserID == 2)
            {
                return unlimited;
            }

            return 4;
        }

        public int MaxUsersPerAc() //Rules for users per account
        {
            // Users 1 and 2 and one listed email address get the unlimited value; everyone else
            // gets the Keys limit of 3.
            if (MyApp.UserID == 1 || MyApp.UserID == 2 || MyApp.UserEmail == "priority.user@customer.example")
            {
                return unlimited;
            }

            return Keys.Rules_AccUsers_MaxUsersPerAc;
        }

        public Boolean IsSharedInv(int level)
        {
            // Levels 3 and above count as shared; 2 and below, including 0, do not.
            if(level > 2)
            {
                return true;
            }
            return false;
        }
    }
}
