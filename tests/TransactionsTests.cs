/*
 * Covers the transactions, search, sort and quick-help screens for a shop that is seeded with the
 * same backend actions the app sends, through AppRun.Call. Shop builds that data in its
 * constructor, looks up ids by name in the backend Store while holding its lock, adds stock moves
 * and locations, and Open returns an AppRun that is signed in and on the Shop account. The static
 * helpers act on run.Top: they activate toolbar items by text, type into the page's only
 * SearchBar, and read or pick SearchPageVM results. Several tests change backend data while the
 * app is open and then tap Refresh before checking the lists.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using InventoryServer;
using Xamarin.Forms;
using Xunit;

namespace mInventory.Tests
{
    /// <summary> Issue "Jobs: transactions, search, sort and help" </summary>
    public class TransactionsTests
    {
        /// <summary> A user "Tina" with the account "Shop": inventories Store and Van, products Bolt,
        /// nut and Anchor (no details), all made on the server as another device would </summary>
        sealed class Shop
        {
            /// <summary>
            /// Credentials of the Tina user the constructor creates; Open signs in with them.
            /// </summary>
            public readonly string Email, Password;
            /// <summary>
            /// Ac is the Shop account id and Uid the user's id; every backend call in Shop sends
            /// them as AccountID and as ActionOwner or OwnerID.
            /// </summary>
            public readonly int Ac, Uid;
            /// <summary>
            /// The order matters: the account and Uid must exist before the inventories and
            /// products are added under them. Anchor's null detail lets the search tests meet a
            /// product that has no details.
            /// </summary>
            public Shop()
            {
                (_, Email, Password) = AppRun.NewUser("Tina");
                Ac = AppRun.NewAccount(Email, "Shop");
                Uid = AppRun.UserId(Email);
                foreach (var n in new[] { "Store", "Van" })
                    AppRun.Call(new { Action = "Add_Inventory", InvName = n, InvDetail = "", ActionOwner = Uid, AccountID = Ac });
                foreach (var (n, d) in new[] { ("Bolt", "Steel"), ("nut", "brass"), ("Anchor", null) })
                    AppRun.Call(new { Action = "AddProduct", PrName = n, PrDetail = d, ActionOwner = Uid, AccountID = Ac });
            }
            /// <summary>
            /// Runs a lookup on the backend Store under the same lock the tests take around backend
            /// data; the name lookups below use Single, so a missing or duplicated name throws.
            /// </summary>
            public int Id(Func<Store, int> f) { lock (AppRun.Backend.Data) return f(AppRun.Backend.Data); }
            public int Inv(string n) => Id(d => d.Inventories.Single(i => i.AccountId == Ac && i.Name == n).Id);
            public int Pr(string n) => Id(d => d.Products.Single(p => p.AccountId == Ac && p.Name == n).Id);
            public int Loc(string n) => Id(d => d.Locations.Single(l => l.AccountId == Ac && l.Name == n).Id);
            /// <summary>
            /// Moves qty of a product between inventories named by the caller. A null from becomes
            /// FromInvID 0, which the app shows as stock with no source, and the call's error flag
            /// must be false.
            /// </summary>
            public void Stock(string from, string to, string pr, int qty, string notes) =>
                Assert.False((bool)AppRun.Call(new { Action = "AddStockItem", AccountID = Ac, FromInvID = from == null ? 0 : Inv(from), ToInvID = Inv(to),
                    ProductID = Pr(pr), QuantityChange = qty, OwnerID = Uid, Notes = notes })["error"]);
            /// <summary>
            /// The detail is the name plus " place"; a parent of 0 makes a top-level location, as
            /// the locations list in the sort test shows.
            /// </summary>
            public void Location(string n, int parent = 0) =>
                AppRun.Call(new { Action = "AddLocation", LocationName = n, LocationDetail = n + " place", ParentID = parent, ActionOwner = Uid, AccountID = Ac });
            /// <summary>
            /// Reverses the stored order so the result can be compared with the transactions page,
            /// which lists newest first.
            /// </summary>
            public TransactionRec[] Transactions() { lock (AppRun.Backend.Data) return AppRun.Backend.Data.Transactions.Where(t => t.AccountId == Ac).Reverse().ToArray(); }
            /// <summary>
            /// The caller owns the returned run and must dispose it.
            /// </summary>
            public async Task<AppRun> Open()
            {
                var run = new AppRun();
                await run.SignIn(Email, Password);
                await run.OpenAccount("Shop");
                return run;
            }
        }

        /// <summary>
        /// Casts the top page's binding context to the view model type the caller expects.
        /// </summary>
        static T Vm<T>(AppRun run) => (T)run.Top.BindingContext;
        /// <summary>
        /// Activates the toolbar item whose text matches exactly; Single throws if no item or
        /// several items match.
        /// </summary>
        static Task Toolbar(AppRun run, string text) => run.Do(() => ((IMenuItemController)run.Top.ToolbarItems.Single(t => t.Text == text)).Activate());
        /// <summary>
        /// Sets the text of the single SearchBar on the top page; the tests read the filtered
        /// results right after this call.
        /// </summary>
        static Task Type(AppRun run, string text) => run.Do(() => AppRun.Descendants(run.Top).OfType<SearchBar>().Single().Text = text);
        static string[] Results(AppRun run) => Vm<SearchPageVM>(run).ItemsList.Select(r => r.Name).ToArray();
        /// <summary>
        /// Runs the search page's item command on the first result whose name starts with the given
        /// text, so a prefix such as "nut" is enough.
        /// </summary>
        static Task Pick(AppRun run, string name) => run.Do(() => Vm<SearchPageVM>(run).ItemClickedCommand.Execute(Vm<SearchPageVM>(run).ItemsList.First(r => r.Name.StartsWith(name))));

        [Fact]
        public async Task TransactionsListTheAccountsStockChangesNewestFirst()
        {
            var shop = new Shop();
            using (var run = await shop.Open())
            {
                // A new account has no transactions, so the list is empty and a notice is printed.
                int mark = run.OutputMark();
                await run.Tap(run.Phraze("Ph_Transactions"));
                var vm = (TransactionsPageVM)run.Page<TransactionsPage>().BindingContext;
                Assert.Empty(vm.ItemsList);
                Assert.Contains(run.Phraze("No_Transactions_ForAccount"), run.OutputSince(mark));

                // This stock is added on the backend while the page is open and appears only after
                // Refresh.
                shop.Stock(null, "Store", "Bolt", 10, "first");
                shop.Stock("Store", "Van", "Bolt", 4, "to van");
                await run.Tap(run.Phraze("Refresh"));
                var trs = shop.Transactions();
                // The page lists the same transaction ids as the backend, newest first.
                Assert.Equal(trs.Select(t => t.Id), vm.ItemsList.Select(t => t.tr_id));
                string day = trs[0].Date.ToString("d");
                // A move between two inventories shows both From and To, while stock added with no
                // source shows only To.
                Assert.Equal(new[] { $"4 Bolt From Store To Van By Tina On {day}", $"10 Bolt To Store By Tina On {day}" }, vm.ItemsList.Select(t => t.CellText));

                // Deleting the rows on the backend and refreshing must empty the list, so Refresh
                // replaces the items instead of adding to them.
                lock (AppRun.Backend.Data) AppRun.Backend.Data.Transactions.RemoveAll(t => t.AccountId == shop.Ac);
                await run.Tap(run.Phraze("Refresh"));
                Assert.Empty(vm.ItemsList);

                // Back from the transactions page must open the side menu.
                await run.Back();
                Assert.True(((MasterDetailPage)run.App.MainPage).IsPresented);
            }
        }

        [Fact]
        public async Task TransactionDetailsShowTheRowAndBackReturnsToTheList()
        {
            var shop = new Shop();
            shop.Stock(null, "Store", "nut", 7, "first count");
            shop.Stock("Store", "Van", "nut", 3, null);
            using (var run = await shop.Open())
            {
                await run.Tap(run.Phraze("Ph_Transactions"), run.Menu);
                var vm = Vm<TransactionsPageVM>(run);
                var trs = shop.Transactions();
                // Row 1 is the older entry: 7 nuts into Store with no source, shown as "--". Row 0
                // is the newer move of 3 from Store to Van, which has no notes.
                foreach (var (row, expect) in new[] { (1, new[] { "nut", "7", "--", "Store", "Tina", "first count" }), (0, new[] { "nut", "3", "Store", "Van", "Tina" }) })
                {
                    await run.Do(() => vm.ItemClickedCommand.Execute(vm.ItemsList[row]));
                    // Collects the text of every label on the details page; each expected value
                    // must appear among them.
                    var shown = AppRun.Descendants(run.Page<TransactionDetails>()).OfType<Label>().Select(l => l.Text).ToArray();
                    Assert.Contains($"ID #{trs[row].Id}", shown);
                    // The date must appear in the long "MMMM d, yyyy h:mm tt" form.
                    Assert.Contains(trs[row].Date.ToString("MMMM d, yyyy h:mm tt"), shown);
                    foreach (var text in expect) Assert.Contains(text, shown);
                    // Back must return to the same transactions page so the loop can open the next
                    // row.
                    await run.Back();
                    run.Page<TransactionsPage>();
                }
            }
        }

        [Fact]
        public async Task ExportRefusesAnEmptyListThenMailsTheTransactionsAsCsv()
        {
            var shop = new Shop();
            // Counts the mails sent to Tina, locking Mails while it is read.
            int Mails() { lock (AppRun.Backend.Mails) return AppRun.Backend.Mails.Count(m => m.StartsWith("To: " + shop.Email)); }
            using (var run = await shop.Open())
            {
                await run.Tap(run.Phraze("Ph_Transactions"), run.Menu);
                int mark = run.OutputMark();
                // With no transactions, Export only reports that there is nothing to send.
                await run.Tap(run.Phraze("Export"));
                Assert.Contains(run.Phraze("NoTrToTransport"), run.OutputSince(mark));

                shop.Stock(null, "Store", "Bolt", 10, "first");
                shop.Stock("Store", "Van", "Bolt", 4, "to van");
                await run.Tap(run.Phraze("Refresh"));
                int before = Mails();
                // Cancel on the export choice must send no mail.
                run.Answer(run.Phraze("Cancel"));
                await run.Tap(run.Phraze("Export"));
                Assert.Equal(before, Mails());
                mark = run.OutputMark();
                // Choosing the list export sends one mail. The expression checks two CSV rows,
                // newest first: the Move row with From, To and its notes, then the In row with an
                // empty source column. The leading id and date columns are only matched loosely.
                run.Answer(run.Phraze("ExpList"));
                await run.Tap(run.Phraze("Export"));
                string shown = run.OutputSince(mark);
                Assert.Contains(run.Phraze("TrListExportMsg"), shown);
                Assert.Contains(run.Phraze("Tr_List_Exported"), shown);
                Assert.Equal(before + 1, Mails());
                lock (AppRun.Backend.Mails)
                    Assert.Matches(@",Move,Bolt,4,Store,Van,Tina,to van\n\d+,[^,]+,In,Bolt,10,,Store,Tina,first\n", AppRun.Backend.Mails.Last(m => m.StartsWith("To: " + shop.Email)));
            }
        }

        [Fact]
        public async Task SearchFindsMatchesOnEachListAndTheCallerOpensTheChoice()
        {
            var shop = new Shop();
            shop.Stock(null, "Store", "Bolt", 5, "Pallet A");
            shop.Stock(null, "Store", "nut", 6, "box");
            using (var run = await shop.Open())
            {
                await run.Tap(run.Phraze("Ph_Products"), run.Menu);
                // The product search ignores case, so "BOL" finds Bolt, and empty text lists all
                // three products.
                await Toolbar(run, "Search");
                await Type(run, "BOL");
                Assert.Equal(new[] { "Bolt" }, Results(run));
                await Type(run, "");
                Assert.Equal(3, Results(run).Length);
                // After switching to search details, "s" matches Steel on Bolt and brass on nut;
                // Anchor's null detail must not raise an alert.
                run.Answer(run.Phraze("SearchDetails"));
                await run.Tap(run.Phraze("SearchAll"));
                int mark = run.OutputMark();
                await Type(run, "s");   // Anchor has no details: no error, just no match
                Assert.Equal(new[] { "Bolt", "nut" }, Results(run));
                Assert.DoesNotContain("ALERT", run.OutputSince(mark));
                // Picking a result opens the product page, whose view model holds that product's
                // name.
                await Pick(run, "nut");
                Assert.Equal("nut", Vm<AddProductPageVM>(run).InputName);

                await run.Tap(run.Phraze("Ph_Products"), run.Menu);
                await run.Tap(run.Phraze("Locations"));
                // With no locations yet the search list is empty, and the hardware back returns to
                // the locations page.
                await Toolbar(run, "Search");   // nothing to search yet
                Assert.Empty(Results(run));
                await run.Do(() => Android.Host.AndroidHost.CurrentActivity.OnBackPressed());
                run.Page<LocationsPage>();
                shop.Location("Shed");
                shop.Location("Shelf", shop.Loc("Shed"));
                shop.Location("Attic");
                await run.Tap(run.Phraze("Refresh"));
                await Toolbar(run, "Search");
                // "sHe" finds Shed and its child Shelf, so the search ignores case and includes
                // child locations.
                await Type(run, "sHe");
                Assert.Equal(new[] { "Shed", "Shelf" }, Results(run));
                await Pick(run, "Shelf");
                Assert.Equal("Shelf", Vm<LocationContentPageVM>(run).PageTitle);

                // On Shelf's page, each pass answers the Add question with an existing-item
                // option, then searches the picker and picks a result. This puts nut into Shelf as
                // a product and Attic under Shelf as a sub-location.
                foreach (var (add, key, name) in new[] { ("AddExistingProductButton", "NUT", "nut"), ("AddExistingLocButton", "att", "Attic") })
                {
                    run.Answer(run.Phraze(add));
                    await run.Tap(run.Phraze("Add"));
                    await Toolbar(run, "Search");   // on the product / location picker
                    await Type(run, key);
                    await Pick(run, name);
                }
                // Both additions must show up on Shelf's list and in the backend: nut's LocationId
                // and Attic's ParentId must both equal Shelf's id.
                Assert.Equal(new[] { "Attic", "nut" }, Vm<LocationContentPageVM>(run).ItemsList.Select(i => i.Name));
                Assert.Equal(new[] { shop.Loc("Shelf"), shop.Loc("Shelf") }, new[] { shop.Id(d => d.Product(shop.Pr("nut")).LocationId), shop.Id(d => d.Location(shop.Loc("Attic")).ParentId) });

                await run.Tap(run.Phraze("Ph_Transactions"), run.Menu);
                await Toolbar(run, "Search");
                // Searching transaction notes finds the single move noted "Pallet A", and picking
                // it opens its details.
                run.Answer(run.Phraze("SearchTrNotes"));
                await run.Tap(run.Phraze("SearchAll"));
                await Type(run, "pallet");
                Assert.Single(Results(run));
                await Pick(run, "Bolt");
                Assert.Equal("Pallet A", ((Transaction)run.Page<TransactionDetails>().BindingContext).tr_notes);
            }
        }

        [Fact]
        public async Task SortOrdersEachListByItsOwnOptionAndKeepsItAfterARestart()
        {
            var shop = new Shop();
            // The three quantities differ, so a quantity sort has only one order; Bolt and Anchor
            // are then moved into Shed to fill its combined list.
            foreach (var (n, q) in new[] { ("Bolt", 5), ("nut", 2), ("Anchor", 9) }) shop.Stock(null, "Store", n, q, null);
            foreach (var n in new[] { "Shed", "Attic" }) shop.Location(n);
            shop.Location("Shelf", shop.Loc("Shed"));
            foreach (var n in new[] { "Bolt", "Anchor" })
                AppRun.Call(new { Action = "ModifyProduct", PrID = shop.Pr(n), PrName = n, ActionOwner = shop.Uid, AccountID = shop.Ac, LocationID = shop.Loc("Shed") });
            // Restart below reassigns run, and a using variable cannot be reassigned, so finally
            // disposes whichever run is current at the end.
            var run = await shop.Open();
            try
            {
                await run.Tap(run.Phraze("Ph_Products"), run.Menu);
                await Toolbar(run, run.Phraze("SortNameDesc"));
                Assert.Equal(new[] { "nut", "Bolt", "Anchor" }, Vm<ProductsPageVM>(run).ItemsList.Select(p => p.pr_name));
                await run.Tap(run.Phraze("Locations"));
                await Toolbar(run, run.Phraze("SortNameAsc"));
                // Only top-level locations are listed, so Shelf, which sits under Shed, does not
                // appear.
                Assert.Equal(new[] { "Attic", "Shed" }, Vm<LocationsPageVM>(run).ItemsList.Select(l => l.loc_name));
                // Index 1 after the ascending sort is Shed; its combined list holds the child
                // location Shelf and the products Bolt and Anchor.
                await run.Do(() => Vm<LocationsPageVM>(run).ItemClickedCommand.Execute(Vm<LocationsPageVM>(run).ItemsList[1]));
                await Toolbar(run, run.Phraze("SortNameDesc"));
                Assert.Equal(new[] { "Shelf", "Bolt", "Anchor" }, Vm<LocationContentPageVM>(run).ItemsList.Select(i => i.Name));

                await run.Tap(run.Phraze("Ph_Inventories"), run.Menu);
                await Toolbar(run, run.Phraze("SortNameDesc"));
                var inventories = Vm<InventoryPageVM>(run);
                Assert.Equal(new[] { "Van", "Store" }, inventories.ItemsList.Select(i => i.inv_name));
                await run.Do(() => inventories.ItemClickedCommand.Execute(inventories.ItemsList[1]));
                run.Page<InventoryStockPage>();
                // The stock page's toolbar offers no date sort.
                Assert.DoesNotContain(run.Phraze("SortDateAsc"), run.Top.ToolbarItems.Select(t => t.Text));
                await Toolbar(run, run.Phraze("SortQuantAsc"));
                Assert.Equal(new[] { 9, 5, 2 }, Vm<InventoryStockPageVM>(run).ItemsList.Select(s => s.ProductQuantity));

                // AppP stores one sort option per list, read here in the order products,
                // locations, combined, inventories, stock.
                var p = run.App.AppP;
                Assert.Equal(new[] { "NameDESC", "NameASC", "NameDESC", "NameDESC", "DateASC" },
                    new[] { p.ProductsListSortOption, p.LocationsListSortOption, p.CombinedListSortOption, p.InventoriesListSortOption, p.StockListSortOption });
                // The new run opens the account again, and the products and locations lists must
                // come back in the stored order.
                run = run.Restart();
                await run.OpenAccount("Shop");
                await run.Tap(run.Phraze("Ph_Products"), run.Menu);
                Assert.Equal(new[] { "nut", "Bolt", "Anchor" }, Vm<ProductsPageVM>(run).ItemsList.Select(x => x.pr_name));
                await run.Tap(run.Phraze("Locations"));
                Assert.Equal(new[] { "Attic", "Shed" }, Vm<LocationsPageVM>(run).ItemsList.Select(l => l.loc_name));
            }
            finally { run.Dispose(); }
        }

        [Fact]
        public async Task QuickHelpShowsThePageTextOnlyWhereThereIsOne()
        {
            var user = AppRun.NewUser("Tina");
            AppRun.NewAccount(user.Email, "Shop");
            using (var run = new AppRun())
            {
                // Asserts that the top page has one help item exactly when has is true. When it
                // does, activating the item must show an alert with the QHelp title, the page's
                // help text looked up by the page's full type name, and one Ok button.
                async Task Help(bool has)
                {
                    var item = run.Top.ToolbarItems.Where(t => t.Text == run.Phraze("Ph_Help")).ToArray();
                    Assert.Equal(has, item.Length == 1);
                    if (!has) return;
                    int mark = run.OutputMark();
                    await run.Do(() => ((IMenuItemController)item[0]).Activate());
                    Assert.Contains($"ALERT {run.Phraze("QHelp")} | {run.App.GetHelp(run.Top.GetType().FullName)} | buttons: {run.Phraze("Ok")}", run.OutputSince(mark));
                }
                // Help is expected on the welcome and register pages.
                await Help(true);
                await run.Tap(run.Phraze("Register"));
                await Help(true);
                // Pops the register page so the sign-in starts from the welcome page.
                await run.Do(() => run.Top.Navigation.PopAsync());
                await run.SignIn(user.Email, user.Password);
                // The accounts list shown after sign-in has no help item, while the opened
                // account's page has one.
                await Help(false);
                await run.OpenAccount("Shop");
                await Help(true);
                await run.Tap(run.Phraze("Ph_Transactions"));
                // The transactions page has no help item.
                await Help(false);
                await run.Tap(run.Phraze("Ph_Settings"), run.Menu);
                await run.Tap(run.Phraze("Customize"));
                // Opens the first customize entry to reach the CustomizeNames page, which has a
                // help item.
                await run.Do(() => Vm<CustomizePageVM>(run).ItemClickedCommand.Execute(Vm<CustomizePageVM>(run).ItemsList[0]));
                run.Page<CustomizeNames>();
                await Help(true);
            }
        }
    }
}
