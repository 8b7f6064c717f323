/*
 * Drives the app through an AppRun session to check the accounts workflow end to end: choosing an
 * account or getting the welcome, the account home and its menu, switching accounts, managing,
 * creating, editing and deleting accounts, and adding and removing members. Each test first seeds
 * the server's Store through direct calls (NewUser, NewAccount, Call), then signs in and taps
 * captions looked up through Phraze. It asserts both on what the screens show and on the Store
 * itself. The Store is read under a lock on it, as the server locks it while handling a request.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xunit;

namespace mInventory.Tests
{
    /// <summary> Issue "Jobs: accounts, members and the account home" </summary>
    public class AccountsTests
    {
        /// <summary>
        /// The Store behind the backend; tests read it directly to confirm that a UI action reached
        /// the server and not only the screen.
        /// </summary>
        static InventoryServer.Store Data => AppRun.Backend.Data;

        /// <summary> A row as the user reads it: its texts and its icon </summary>
        static string Row(View row) => string.Join(" ", AppRun.Texts(row).Where(t => !int.TryParse(t, out _)))
            + " " + ((FileImageSource)AppRun.Descendants(row).OfType<CachedImage>().First().Source).File;

        /// <summary>
        /// Store.Level yields 0 when the user has no membership row, so a removed member reads as 0
        /// here rather than failing.
        /// </summary>
        static int Level(int acId, string email) { lock (Data) return Data.Level(acId, AppRun.UserId(email)); }

        /// <summary>
        /// Adds the email's user to the account through the server. With the default the member
        /// reads as level 3 (see RemoveAMemberButNeverTheOwner); as spectator the account row shows
        /// the warehouse_shared_spec.png icon.
        /// </summary>
        static void Share(int acId, string email, bool spectator = false) =>
            AppRun.Call(new { Action = "AddUserToAc", ItemID = acId, Email = email, IsSpectator = spectator });

        /// <summary>
        /// Inventories are named "Shelf i" and products "Tea i". The counts surface in account rows
        /// as inventories/products, so Stock(shop, 1, 2) makes the Shop row read "1/2".
        /// </summary>
        static void Stock(int acId, int inventories, int products)
        {
            for (int i = 0; i < inventories; i++) AppRun.Call(new { Action = "Add_Inventory", InvName = "Shelf " + i, AccountID = acId });
            for (int i = 0; i < products; i++) AppRun.Call(new { Action = "AddProduct", PrName = "Tea " + i, AccountID = acId });
        }

        /// <summary> Signs in and opens Manage accounts; with edit, switches edit mode on and taps that account </summary>
        static async Task<AppRun> Manage((string Name, string Email, string Password) user, string edit = null)
        {
            var run = new AppRun();
            await run.SignIn(user.Email, user.Password);
            await run.Tap(run.Phraze("ManageAcc"));
            run.Page<AccountsPage>();
            if (edit != null)
            {
                // The caption names the current state, so tapping EditOff turns edit mode on. Only
                // then does tapping a row open that account's form, and only for a manager;
                // otherwise the list stays (see EditAnAccountOnlyWhenItsManager).
                await run.Tap(run.Phraze("EditOff"));
                await run.TapRow(edit);
            }
            return run;
        }

        /// <summary> Does the action and returns what was shown meanwhile </summary>
        static async Task<string> Shown(AppRun run, Func<Task> action) { int m = run.OutputMark(); await action(); return run.OutputSince(m); }

        /// <summary>
        /// Returns the output shown while the caption was tapped, so dialog and toast messages can
        /// be matched.
        /// </summary>
        static Task<string> Tapped(AppRun run, string caption) => Shown(run, () => run.Tap(run.Phraze(caption)));

        [Fact]
        public async Task ChooseAnAccountFromTheListOrGetTheWelcome()
        {
            var ann = AppRun.NewUser("Ann");
            using var run = new AppRun();
            // Ann owns nothing yet, so signing in must show the empty-accounts welcome and still
            // land on the account list.
            Assert.Contains(run.Phraze("EmptyAccountsWelcom"), await Shown(run, () => run.SignIn(ann.Email, ann.Password)));
            run.Page<AccountsDisplayPage>();

            int shop = AppRun.NewAccount(ann.Email, "Shop");
            Stock(shop, 1, 2);
            int depot = AppRun.NewAccount(AppRun.NewUser("Ben").Email, "Depot");
            Share(depot, ann.Email, spectator: true);
            // The accounts were added on the server behind the open run's back, so the list is
            // read from a restarted run. The owned Shop shows 1/2 and warehouse.png; Depot, shared
            // as spectator, shows 0/0 and the shared spectator icon.
            using var again = run.Restart();
            Assert.Equal(new[] { "Shop details of Shop 1/2 warehouse.png", "Depot details of Depot 0/0 warehouse_shared_spec.png" },
                         (await again.RowViews()).Select(Row));
            // Choosing a row opens the account home and makes that account the selected one.
            await again.TapRow("Depot");
            again.Page<MainHome>();
            Assert.Equal(depot, again.App.SelectedAccount.ac_id);
        }

        [Fact]
        public async Task AccountHomeShowsTheAccountAndTheMenuOpensEachPart()
        {
            var cid = AppRun.NewUser("Cid");
            int shop = AppRun.NewAccount(cid.Email, "Shop");
            Stock(shop, 2, 1);
            using var run = new AppRun();
            await run.SignIn(cid.Email, cid.Password);
            await run.TapRow("Shop");
            string created;
            // Formatted as the home page shows it: full month name, day, four-digit year.
            lock (Data) created = Data.Account(shop).Created.ToString("MMMM d, yyyy");
            // Stock(shop, 2, 1) gives "2" before the inventory phrase and "1" before the product
            // phrase, each followed by "/s".
            foreach (var text in new[] { "Shop", created, "Cid", "2 " + run.Phraze("Ph_Inventory") + "/s", "1 " + run.Phraze("Ph_Product") + "/s" })
                Assert.Contains(text, AppRun.Texts(run.Page<MainHome>()));
            var menu = run.Menu;
            // The joined phrase is concatenated directly with the registration date, with no space
            // between.
            foreach (var text in new[] { "Cid", cid.Email, run.Phraze("UsrJoinedIn") + run.App.UserRegDate })
                Assert.Contains(text, AppRun.Texts(menu));

            // Each menu caption must put its page type on top. The loop ends on home, so the check
            // after it taps Ph_Products on the home page itself rather than in the menu.
            foreach (var (caption, page) in new[] { ("Ph_Inventories", typeof(InventoryPage)), ("Ph_Products", typeof(ProductsPage)),
                ("Ph_Transactions", typeof(TransactionsPage)), ("Ph_Settings", typeof(SettingsPage)), ("MenuItemHome", typeof(MainHome)) })
            {
                await run.Tap(run.Phraze(caption), menu);
                Assert.IsType(page, run.Top);
            }
            await run.Tap(run.Phraze("Ph_Products"));
            run.Page<ProductsPage>();
        }

        [Fact]
        public async Task SwitchAccountClearsTheCachesAndOpensAnother()
        {
            var dee = AppRun.NewUser("Dee");
            Stock(AppRun.NewAccount(dee.Email, "Shop"), 1, 0);
            int depot = AppRun.NewAccount(dee.Email, "Depot");
            using var run = new AppRun();
            await run.SignIn(dee.Email, dee.Password);
            await run.TapRow("Shop");
            await run.Tap(run.Phraze("Ph_Inventories"), run.Menu);
            run.Page<InventoryPage>();
            // Opening Inventories first puts the account's data in use. Going back to the account
            // list must leave both the selected account and the cached inventories null.
            await run.Tap(run.Phraze("Ph_Accounts"), run.Menu);
            run.Page<AccountsDisplayPage>();
            Assert.Null(run.App.SelectedAccount);
            Assert.Null(run.App.Inventories);

            await run.TapRow("Depot");
            Assert.Contains("Depot", AppRun.Texts(run.Page<MainHome>()));
            Assert.Equal(depot, run.App.SelectedAccount.ac_id);
            // On the account home, Ph_Accounts is tapped on the page, not in the menu.
            await run.Tap(run.Phraze("Ph_Accounts"));
            run.Page<AccountsDisplayPage>();
        }

        [Fact]
        public async Task ManageAccountsDimsWhatCannotBeEditedRefreshesAndGoesBack()
        {
            var eli = AppRun.NewUser("Eli");
            AppRun.NewAccount(eli.Email, "Shop");
            // Eli owns Shop and is an ordinary member of Fox's Depot, so only Shop is editable for
            // Eli.
            Share(AppRun.NewAccount(AppRun.NewUser("Fox").Email, "Depot"), eli.Email);
            using var run = await Manage(eli);
            var rows = await run.RowViews();
            await run.Tap(run.Phraze("EditOff"));
            // The rows were captured before toggling, so the same views are checked. In edit mode,
            // Depot, which Eli cannot edit, is dimmed to half opacity. Leaving edit mode restores
            // both rows.
            Assert.Equal(new[] { 1.0, 0.5 }, rows.Select(r => r.Opacity));
            await run.Tap(run.Phraze("EditOn"));
            Assert.Equal(new[] { 1.0, 1.0 }, rows.Select(r => r.Opacity));

            // Annex is created after the list loaded, so it appears only once Refresh reloads the
            // list.
            AppRun.NewAccount(eli.Email, "Annex");
            await run.Tap(run.Phraze("Refresh"));
            Assert.Contains("Annex", (await run.RowViews()).SelectMany(AppRun.Texts));
            await run.Back();
            run.Page<AccountsDisplayPage>();
        }

        [Fact]
        public async Task CreateAnAccountChecksTheNameAndTheLimit()
        {
            var gil = AppRun.NewUser("Gil");
            AppRun.NewAccount(gil.Email, "Shop");
            AppRun.NewAccount(gil.Email, "Depot");
            using var run = await Manage(gil);
            await run.Tap(run.Phraze("EditOff"));
            // While in edit mode, Add only warns to turn edit mode off and opens nothing.
            Assert.Contains(run.Phraze("TurnOffEdtMode"), await Tapped(run, "Add"));
            await run.Tap(run.Phraze("EditOn"));
            await run.Tap(run.Phraze("Add"));
            // A new account's form has no AddUser button; members are added only to an account
            // that exists.
            Assert.DoesNotContain(run.Phraze("AddUser"), AppRun.Texts(run.Page<AddAccountPage>()));
            Assert.Contains(run.Phraze("FldIsEmpty"), await Tapped(run, "Add"));
            // A two-character name is refused as too short; "Annex" below passes.
            await run.Fill(run.Phraze("Enter_FldAcName"), "An");
            Assert.Contains(run.Phraze("FldIsShort"), await Tapped(run, "Add"));

            await run.Fill(run.Phraze("Enter_FldAcName"), "Annex");
            await run.Fill(run.Phraze("Enter_FldDetails"), "back yard");
            await run.Tap(run.Phraze("Add"));
            run.Page<AccountsPage>();
            Assert.Contains((await run.RowViews()).Select(AppRun.Texts), t => t.Contains("Annex") && t.Contains("back yard"));
            int gilId = AppRun.UserId(gil.Email);
            // The creator gets level 1 in the new account.
            lock (Data) Assert.Equal(1, Data.Level(Data.Accounts.Single(a => a.Name == "Annex" && a.CreatorId == gilId).Id, gilId));

            // Gil now owns three accounts (Shop, Depot, Annex). A further Add shows MaxAccWarn and
            // stays on the list.
            Assert.Contains(run.Phraze("MaxAccWarn"), await Tapped(run, "Add"));
            run.Page<AccountsPage>();
        }

        [Fact]
        public async Task EditAnAccountOnlyWhenItsManager()
        {
            var hal = AppRun.NewUser("Hal");
            var ida = AppRun.NewUser("Ida");
            int shop = AppRun.NewAccount(hal.Email, "Shop");
            // Hal owns Shop with Ida as member, and is only a member of Ida's Depot.
            Share(shop, ida.Email);
            Share(AppRun.NewAccount(ida.Email, "Depot"), hal.Email);
            using var run = await Manage(hal, edit: "Depot");
            run.Page<AccountsPage>(); // Hal is not a manager of Depot
            await run.TapRow("Shop");
            var form = run.Page<AddAccountPage>();
            foreach (var caption in new[] { "UpdateIcon", "DeleteIcon", "AddUser" })
                Assert.Contains(run.Phraze(caption), AppRun.Texts(form));
            // Member rows read name then email, owner first.
            Assert.Equal(new[] { "Hal", hal.Email, "Ida", ida.Email }, (await run.RowViews()).SelectMany(AppRun.Texts));

            // Clearing the name makes the update fail with FldIsEmpty and keeps the form.
            await run.Fill(run.Phraze("Enter_FldAcName"), "");
            Assert.Contains(run.Phraze("FldIsEmpty"), await Tapped(run, "UpdateIcon"));
            await run.Fill(run.Phraze("Enter_FldAcName"), "Corner shop");
            Assert.Contains(run.Phraze("Account_Modified"), await Tapped(run, "UpdateIcon"));
            run.Page<AccountsPage>();
            // After a successful update the list comes back with edit mode off, so the EditOff
            // caption shows again.
            Assert.Contains(run.Phraze("EditOff"), AppRun.Texts(run.Top));
            Assert.Contains("Corner shop", (await run.RowViews()).SelectMany(AppRun.Texts));
            lock (Data) Assert.Equal("Corner shop", Data.Account(shop).Name);
        }

        [Fact]
        public async Task DeleteAnAccountAfterConfirming()
        {
            var jon = AppRun.NewUser("Jon");
            int old = AppRun.NewAccount(jon.Email, "Old");
            Stock(old, 1, 1);
            using var run = await Manage(jon, edit: "Old");
            // The prepared reply answers the next confirmation; Cancel keeps the account and the
            // form open.
            run.Answer(run.Phraze("Cancel"));
            Assert.Contains(run.Phraze("AccountDelWarn"), await Tapped(run, "DeleteIcon"));
            run.Page<AddAccountPage>();
            lock (Data) Assert.NotNull(Data.Account(old));

            run.Answer(run.Phraze("Delete"));
            Assert.Contains(run.Phraze("Account_Deleted"), await Tapped(run, "DeleteIcon"));
            run.Page<AccountsPage>();
            Assert.Empty(await run.RowViews());
            // Deleting removes the account and its inventories from the Store, leaving Jon's list
            // empty.
            lock (Data) Assert.True(Data.Account(old) == null && !Data.Inventories.Any(i => i.AccountId == old));
        }

        [Fact]
        public async Task AddMembersAsDelegateOrSpectatorUpToTheLimit()
        {
            var kim = AppRun.NewUser("Kim");
            var lea = AppRun.NewUser("Lea");
            var max = AppRun.NewUser("Max");
            int shop = AppRun.NewAccount(kim.Email, "Shop");
            using (var run = await Manage(kim, edit: "Shop"))
            {
                await run.Tap(run.Phraze("AddUser"));
                // "Only Spectator" is a literal label, not a Phraze caption.
                Assert.Contains("Only Spectator", AppRun.Texts(run.Page<AddDelegatePage>()));
                // Each bad email gets its own message: empty, malformed ("lea@"), and the user's
                // own email.
                foreach (var (email, error) in new[] { ("", "AddUsr_EntUsrEmail"), ("lea@", "RegEntValidEmail"), (kim.Email, "AddUsr_AddSelfWarn") })
                {
                    await run.Fill(run.Phraze("AddUsr_UsrEmailFld"), email);
                    Assert.Contains(run.Phraze(error), await Tapped(run, "Add"));
                }
                await run.Fill(run.Phraze("AddUsr_UsrEmailFld"), lea.Email);
                await run.Tap(run.Phraze("Add"));
                run.Page<AccountsPage>();
                // Without the switch a member is added at level 3.
                Assert.Equal(3, Level(shop, lea.Email));

                await run.Tap(run.Phraze("EditOff"));
                await run.TapRow("Shop");
                Assert.Contains(lea.Email, (await run.RowViews()).SelectMany(AppRun.Texts));
                await run.Tap(run.Phraze("AddUser"));
                await run.Fill(run.Phraze("AddUsr_UsrEmailFld"), max.Email);
                // The form's single Switch, turned on, makes the next member a spectator, which
                // the Store then reads as level 5.
                await run.Do(() => AppRun.Descendants(run.Top).OfType<Switch>().Single().IsToggled = true);
                await run.Tap(run.Phraze("Add"));
                run.Page<AccountsPage>();
                Assert.Equal(5, Level(shop, max.Email));

                await run.Tap(run.Phraze("EditOff"));
                await run.TapRow("Shop");
                // With Kim, Lea and Max the account is full. AddUser now shows
                // ShareInvUserLimitMsg and leaves the form open.
                Assert.Contains(run.Phraze("ShareInvUserLimitMsg"), await Tapped(run, "AddUser"));
                run.Page<AddAccountPage>();
            }
            using var other = new AppRun();
            await other.SignIn(max.Email, max.Password);
            // Max, a spectator, sees Shop with the shared spectator icon and 0/0 counts.
            Assert.Equal("Shop details of Shop 0/0 warehouse_shared_spec.png", Row((await other.RowViews()).Single()));
        }

        [Fact]
        public async Task RemoveAMemberButNeverTheOwner()
        {
            var ned = AppRun.NewUser("Ned");
            var oda = AppRun.NewUser("Oda");
            int shop = AppRun.NewAccount(ned.Email, "Shop");
            Share(shop, oda.Email);
            using var run = await Manage(ned, edit: "Shop");
            var rows = await run.RowViews();
            // The trash icon is found by its delete_s.png file. It is hidden on the owner's row
            // and visible on the member's.
            View Trash(View row) => AppRun.Descendants(row).OfType<CachedImage>().Single(i => ((FileImageSource)i.Source).File == "delete_s.png");
            Assert.Equal(new[] { false, true }, rows.Select(r => Trash(r).IsVisible));
            // Sends the tap gesture straight to Oda's trash icon, the second row.
            Func<Task> tapTrash = () => run.Do(() => Trash(rows[1]).GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(Trash(rows[1])));

            run.Answer(run.Phraze("Cancel"));
            Assert.Contains(run.Phraze("DelUsrConfirm"), await Shown(run, tapTrash));
            // Cancelling leaves Oda's level-3 membership in place.
            Assert.Equal(3, Level(shop, oda.Email));

            run.Answer(run.Phraze("Yes"));
            Assert.Contains(run.Phraze("User_Del_Success"), await Shown(run, tapTrash));
            run.Page<AccountsPage>();
            // After Yes, Oda's row is gone, so Level reads 0, while Ned stays creator at level 1.
            Assert.Equal(0, Level(shop, oda.Email));
            Assert.Equal(1, Level(shop, ned.Email));
        }
    }
}
