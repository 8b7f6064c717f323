/*
 * Covers the inventory screens: listing, adding, editing, deleting and sharing inventories, their
 * stock lines, moves between inventories and the approval of buffered moves. Each fixture is built
 * by sending requests straight to the server as another device would. A fresh app run then signs
 * in as the owner or the member and works the pages through taps, fills and queued dialog answers.
 * Results are checked on three sides: the view models and rows the page shows, the texts the host
 * printed, and the server's store.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xunit;

namespace mInventory.Tests
{
    /// <summary> Issue #7 "Jobs: inventories, stock, moves and approvals" </summary>
    public class InventoryTests
    {
        /// <summary>
        /// The server's store; every read here takes its lock, as AppRun does with it.
        /// </summary>
        static InventoryServer.Store Db => AppRun.Backend.Data;

        /// <summary>
        /// Ids and users of one test's fixture: Ac is the account, Main and Back are the first and
        /// second inventory, and Tea and Cake are the two products.
        /// </summary>
        sealed class Shop { public (string Name, string Email, string Password) Owner, Member; public int Ac, Main, Back, Tea, Cake; }

        /// <summary> Olga's account "Shop" with the inventories named (Tea 5 and Cake 2 in the first); Max shares the second if asked </summary>
        static Shop NewShop(string inventories = "Main,Back", bool share = false)
        {
            // New users get unique emails, so tests that share the one server never see each
            // other's data.
            var s = new Shop { Owner = AppRun.NewUser("Olga"), Member = AppRun.NewUser("Max") };
            s.Ac = AppRun.NewAccount(s.Owner.Email, "Shop");
            int uid = AppRun.UserId(s.Owner.Email);
            // Inventories are created in the listed order, and the lookups below take them by that
            // order.
            foreach (var n in inventories.Split(','))
                AppRun.Call(new { Action = "Add_Inventory", InvName = n, InvDetail = "", ActionOwner = uid, AccountID = s.Ac });
            foreach (var n in new[] { "Tea", "Cake" })
                AppRun.Call(new { Action = "AddProduct", PrName = n, PrDetail = n + " details", ActionOwner = uid, AccountID = s.Ac });
            lock (Db)
            {
                // With a single name such as "Old", Main gets that inventory's id and Back becomes
                // 0; the products come back as Tea then Cake, the order in which they were added.
                var (invs, products) = (Db.Inventories.Where(i => i.AccountId == s.Ac).ToList(), Db.Products.Where(p => p.AccountId == s.Ac).ToList());
                (s.Main, s.Back, s.Tea, s.Cake) = (invs[0].Id, invs.ElementAtOrDefault(1)?.Id ?? 0, products[0].Id, products[1].Id);
            }
            // Both stock lines land in the first inventory, so it holds 2 products and 5 + 2 = 7
            // units.
            Stock(s, s.Main, s.Tea, 5);
            Stock(s, s.Main, s.Cake, 2);
            // Sharing gives the member the second inventory only; the first stays closed to them.
            if (share) AppRun.Call(new { Action = "AddUserToInv", ItemID = s.Back, Email = s.Member.Email });
            return s;
        }

        /// <summary> A stock change sent by another device of the user (the owner unless named) </summary>
        static void Stock(Shop s, int to, int pr, int qty, int from = 0, string by = null, string notes = "") =>
            AppRun.Call(new { Action = "AddStockItem", AccountID = s.Ac, FromInvID = from, ToInvID = to, ProductID = pr, QuantityChange = qty, OwnerID = AppRun.UserId(by ?? s.Owner.Email), Notes = notes });

        /// <summary>
        /// A missing stock row counts as 0, so an emptied line and a never-filled line read the
        /// same.
        /// </summary>
        static int Qty(int inv, int pr) { lock (Db) return Db.StockRow(inv, pr)?.Quantity ?? 0; }
        /// <summary>
        /// The newest transaction of this account, in the order the store recorded them.
        /// </summary>
        static InventoryServer.TransactionRec LastTransaction(Shop s) { lock (Db) return Db.Transactions.Last(t => t.AccountId == s.Ac); }

        /// <summary>
        /// Leaves the run on the inventory list of the "Shop" account; the returned view model
        /// stays live, so later asserts on it see the reloads.
        /// </summary>
        static async Task<InventoryPageVM> Open(AppRun run, (string Name, string Email, string Password) user)
        {
            await run.SignIn(user.Email, user.Password);
            await run.OpenAccount("Shop");
            await run.Tap(run.Phraze("Ph_Inventories"), run.Menu);
            return (InventoryPageVM)run.Page<InventoryPage>().BindingContext;
        }

        static async Task<InventoryStockPageVM> OpenStock(AppRun run, InventoryPageVM list, string name)
        {
            // Goes through the row tap, so a disabled inventory does not open and the page type
            // check fails instead.
            await TapRow(run, Item(list, name));
            return (InventoryStockPageVM)run.Page<InventoryStockPage>().BindingContext;
        }

        static Inventory Item(InventoryPageVM list, string name) => list.ItemsList.Single(i => i.inv_name == name);
        static string Names(InventoryPageVM list) => string.Join(",", list.ItemsList.Select(i => i.inv_name));
        /// <summary>
        /// Each line reads as product name and quantity, such as "Tea 5", joined by commas in list
        /// order.
        /// </summary>
        static string Lines(InventoryStockPageVM stock) => string.Join(",", stock.ItemsList.Select(l => l.ProductName + " " + l.ProductQuantity));
        static Stock Line(InventoryStockPageVM stock, string product) => stock.ItemsList.Single(l => l.ProductName == product);
        static Task Tap(AppRun run, string key) => run.Tap(run.Phraze(key));
        static View FooterView(AppRun run) => AppRun.Descendants(run.Top).OfType<Includes.PageFooter>().Single();
        /// <summary>
        /// Footer captions are joined by "|" in layout order, and Captions builds the same string
        /// from phrase keys, so comparing them checks both which buttons show and their order.
        /// </summary>
        static string Footer(AppRun run) => string.Join("|", AppRun.Descendants(FooterView(run)).OfType<Label>().Select(l => l.Text));
        static string Captions(AppRun run, params string[] keys) => string.Join("|", keys.Select(run.Phraze));

        /// <summary> The row of the item, as its list shows it </summary>
        static Cell Row(AppRun run, object item) => Row(run, item, out _, out _);
        static Cell Row(AppRun run, object item, out ListView list, out int index)
        {
            // Takes the first list on the visible page whose items include this object, so it
            // works for inventories, stock lines, users and requests alike; the cell at the same
            // index is the row made for that item.
            list = AppRun.Descendants(run.Top).OfType<ListView>().First(l => l.ItemsSource?.Cast<object>().Contains(item) == true);
            index = list.ItemsSource.Cast<object>().ToList().IndexOf(item);
            return ((ITemplatedItemsView<Cell>)list).TemplatedItems[index];
        }

        /// <summary> Taps the row as Android does: a disabled row does not react </summary>
        static Task TapRow(AppRun run, object item) => run.Do(() =>
        {
            var cell = Row(run, item, out var list, out int index);
            // Android ignores taps on a disabled row, so this helper does too instead of raising
            // the tap.
            if (cell.IsEnabled) list.NotifyRowTapped(index, cell);
        });

        /// <summary> Taps the n-th tappable icon of the item's row </summary>
        static Task TapIcon(AppRun run, object item, int n = 0) => run.Do(() =>
        {
            // A view passed in is searched as it is; any other item is looked up through its row.
            // Only views with a gesture recognizer count, so n is their order within the row, for
            // example 0 notes, 1 approve and 2 deny on an approval row.
            var icon = AppRun.Descendants(item as Element ?? Row(run, item)).OfType<View>().Where(v => v.GestureRecognizers.Any()).ElementAt(n);
            // A hidden icon fails the test rather than being tapped, because a user could not
            // reach it.
            Assert.True(icon.IsVisible);
            ((TapGestureRecognizer)icon.GestureRecognizers[0]).SendTapped(icon);
        });

        /// <summary>
        /// Toolbar items are matched by their translated text and activated as a menu press.
        /// </summary>
        static Task Toolbar(AppRun run, string key) =>
            run.Do(() => ((IMenuItemController)run.Top.ToolbarItems.Single(t => t.Text == run.Phraze(key))).Activate());

        /// <summary> Runs the user's action, checks that the app then showed the phrase, and returns all it showed </summary>
        static async Task<string> Shows(AppRun run, string key, Func<Task> act)
        {
            // The mark is the host's output count before the action, so only what the action
            // printed is searched.
            int mark = run.OutputMark();
            await act();
            Assert.Contains(run.Phraze(key), run.OutputSince(mark));
            // Returns everything that was printed, not only the phrase, so callers can check extra
            // text such as a request's notes.
            return run.OutputSince(mark);
        }
        /// <summary>
        /// Here the tap argument is a phrase key, which is resolved to its caption.
        /// </summary>
        static Task<string> Shows(AppRun run, string key, string tap) => Shows(run, key, () => Tap(run, tap));

        [Fact]
        public async Task ListShowsInventoriesByRightsWithIconsCountsAndSortOrder()
        {
            var s = NewShop(share: true);
            // The member moves one Tea out of Main, which they cannot reach, into Back. This
            // leaves a request, so Main shows the approve icon and Back stays at 0/0.
            Stock(s, s.Back, s.Tea, 1, s.Main, s.Member.Email);
            using (var run = new AppRun())
            {
                var list = await Open(run, s.Owner);
                Assert.Equal(Captions(run, "Add", "EditOff", "Refresh"), Footer(run));
                // Each entry is the icon plus products/units: Main holds 2 products and 5 + 2 = 7
                // units.
                Assert.Equal("inventory_approve.png 2/7,inventory_shared.png 0/0", string.Join(",", list.ItemsList.Select(i => i.Icon + " " + i.Products_And_Stock)));
                await Toolbar(run, "SortNameAsc");
                Assert.Equal("Back,Main", Names(list));
                var home = (MasterDetailPage)run.App.MainPage;
                Assert.False(home.IsPresented);
                // Back on the list page opens the side menu instead of leaving the page.
                await run.Back();
                Assert.True(home.IsPresented);
            }
            using (var run = new AppRun())
            {
                var list = await Open(run, s.Member);
                // The member's footer carries only Refresh.
                Assert.Equal(run.Phraze("Refresh"), Footer(run));
                var main = Row(run, Item(list, "Main"));
                // Main is not shared with the member, so its row is disabled and drawn at half
                // opacity, and tapping it leaves the list in place.
                Assert.Equal((false, 0.5), (main.IsEnabled, ((ViewCell)main).View.Opacity));
                Assert.True(Row(run, Item(list, "Back")).IsEnabled);
                await TapRow(run, Item(list, "Main"));
                run.Page<InventoryPage>();
            }
        }

        [Fact]
        public async Task AddInventoryIsRefusedInEditModeChecksTheNameAndReloadsTheList()
        {
            var s = NewShop();
            using var run = new AppRun();
            var list = await Open(run, s.Owner);
            // Tapping the EditOff caption turns edit mode on, and in that mode Add only tells the
            // user to turn it off; the EditOn caption then turns it off again.
            await Tap(run, "EditOff");
            await Shows(run, "TurnOffEdtMode", "Add");
            await Tap(run, "EditOn");
            await Tap(run, "Add");
            run.Page<AddPageInventory>();
            // A one-letter name is refused with the form-errors message.
            await run.Fill(run.Phraze("Enter_FldInvName"), "D");
            await Shows(run, "FoundErrsIn", "Add");
            await run.Fill(run.Phraze("Enter_FldInvName"), "Depot");
            await run.Fill(run.Phraze("Enter_FldInvDetails"), "by the road");
            await Shows(run, "Inventory_Added", "Add");
            run.Page<InventoryPage>();
            // The list view model is reloaded in place, with the new inventory last.
            Assert.Equal("Main,Back,Depot", Names(list));
            // The server keeps the details, and the creator gets level 1 on the new inventory.
            lock (Db) Assert.Equal(("by the road", 1), Db.Inventories.Where(i => i.Name == "Depot").Select(i => (i.Details, Db.InvLevel(i.Id, AppRun.UserId(s.Owner.Email)))).Last());
        }

        [Fact]
        public async Task EditModeOpensTheInventoryAndUpdateRenamesIt()
        {
            var s = NewShop();
            using var run = new AppRun();
            var list = await Open(run, s.Owner);
            await Tap(run, "EditOff");
            // In edit mode a row opens the edit form filled from the inventory, instead of its
            // stock.
            await TapRow(run, Item(list, "Back"));
            Assert.Equal("Back", ((AddInventoryPageVM)run.Page<AddPageInventory>().BindingContext).InputName);
            await run.Fill(run.Phraze("Enter_FldInvName"), "");
            await Shows(run, "FoundErrsIn", "UpdateIcon");
            await run.Fill(run.Phraze("Enter_FldInvName"), "Backroom");
            await Shows(run, "Inventory_Modified", "UpdateIcon");
            run.Page<InventoryPage>();
            Assert.Equal("Main,Backroom", Names(list));
            // After the update the footer shows the EditOff caption again, so edit mode has ended.
            Assert.Equal(Captions(run, "Add", "EditOff", "Refresh"), Footer(run));
            lock (Db) Assert.Equal("Backroom", Db.Inventory(s.Back).Name);
        }

        [Fact]
        public async Task DeleteRefusesAnInventoryWithStockElseAsksAndDeletes()
        {
            // With the single inventory "Old", s.Main is its id and the fixture stock sits in it,
            // so the delete must first be refused.
            var s = NewShop("Old");
            using var run = new AppRun();
            var list = await Open(run, s.Owner);
            await Tap(run, "EditOff");
            await TapRow(run, Item(list, "Old"));
            await Shows(run, "DelAllStchMsg", "DeleteIcon");
            await run.Back();
            // Another device empties it: -5 and -2 bring both lines to 0, and Refresh is needed
            // before the app sees the change.
            Stock(s, s.Main, s.Tea, -5);
            Stock(s, s.Main, s.Cake, -2);
            await Tap(run, "Refresh");
            await TapRow(run, Item(list, "Old"));
            // Cancel on the confirmation keeps the inventory on the server; Yes then deletes it
            // and returns to the now empty list.
            run.Answer("Cancel");
            await Shows(run, "DelInventConf", "DeleteIcon");
            lock (Db) Assert.NotNull(Db.Inventory(s.Main));
            run.Answer("Yes");
            await Tap(run, "DeleteIcon");
            run.Page<InventoryPage>();
            Assert.Empty(list.ItemsList);
            lock (Db) Assert.Null(Db.Inventory(s.Main));
        }

        [Fact]
        public async Task AddUserSharesTheInventoryWithinTheLimitAndTheMemberSeesIt()
        {
            var s = NewShop();
            // Three other users on Main reach the sharing limit, so adding one more is refused
            // there.
            foreach (var u in new[] { "Ann", "Bob", "Cid" }.Select(n => AppRun.NewUser(n)))
                AppRun.Call(new { Action = "AddUserToInv", ItemID = s.Main, Email = u.Email });
            using (var run = new AppRun())
            {
                var list = await Open(run, s.Owner);
                await Tap(run, "EditOff");
                await TapRow(run, Item(list, "Main"));
                await Shows(run, "ShareInvUserLimitMsg", "AddUser");
                await run.Back();
                await TapRow(run, Item(list, "Back"));
                await Tap(run, "AddUser");
                // When sharing an inventory, the spectator section of the delegate form stays
                // hidden.
                Assert.False(run.Page<AddDelegatePage>().FindByName<StackLayout>("SpectatorView").IsVisible);
                await run.Fill(run.Phraze("AddUsr_UsrEmailFld"), s.Owner.Email);
                // The owner's own email is refused with a warning.
                await Shows(run, "AddUsr_AddSelfWarn", "Add");
                await run.Fill(run.Phraze("AddUsr_UsrEmailFld"), s.Member.Email);
                await Shows(run, "User_Added_ToInv", "Add");
                run.Page<InventoryPage>();
                Assert.Equal("inventory_shared.png", Item(list, "Back").Icon);
                // The added member gets level 3 on the inventory.
                lock (Db) Assert.Equal(3, Db.InvLevel(s.Back, AppRun.UserId(s.Member.Email)));
            }
            using (var again = new AppRun())
            {
                var list = await Open(again, s.Member);
                // In a new run, the member can open Back but not Main.
                Assert.Equal((true, false), (Row(again, Item(list, "Back")).IsEnabled, Row(again, Item(list, "Main")).IsEnabled));
            }
        }

        [Fact]
        public async Task TrashIconRemovesAMemberAfterConfirmation()
        {
            var s = NewShop(share: true);
            using var run = new AppRun();
            var list = await Open(run, s.Owner);
            await Tap(run, "EditOff");
            await TapRow(run, Item(list, "Back"));
            var users = ((AddInventoryPageVM)run.Page<AddPageInventory>().BindingContext).UsersItemsList;
            // The owner's own row in the users list is disabled, so the owner cannot be removed
            // from it.
            Assert.False(Row(run, users.Single(u => u.Email == s.Owner.Email)).IsEnabled);
            var max = users.Single(u => u.Email == s.Member.Email);
            run.Answer("Cancel");
            // The trash icon is the first tappable view of the member's row. Cancel keeps the
            // membership; Yes removes it and returns to the list with the plain icon.
            await Shows(run, "DelUsrConfirm", () => TapIcon(run, max));
            lock (Db) Assert.NotNull(Db.InvMember(s.Back, AppRun.UserId(s.Member.Email)));
            run.Answer("Yes");
            await Shows(run, "User_Del_Success", () => TapIcon(run, max));
            run.Page<InventoryPage>();
            Assert.Equal("inventory.png", Item(list, "Back").Icon);
            lock (Db) Assert.Null(Db.InvMember(s.Back, AppRun.UserId(s.Member.Email)));
        }

        [Fact]
        public async Task TappingAnInventoryShowsItsStockWithTotalFooterAndSortOrders()
        {
            var s = NewShop();
            using var run = new AppRun();
            var stock = await OpenStock(run, await Open(run, s.Owner), "Main");
            var texts = AppRun.Descendants(run.Top).OfType<Label>().Select(l => l.Text).ToList();
            // The created label is the phrase followed by the server's creation date, written as
            // month name, day and year in the current culture.
            lock (Db) Assert.Contains(run.Phraze("CreatedInTitleH3") + Db.Inventory(s.Main).Created.ToString("MMMM d, yyyy"), texts);
            // The lines keep the fixture order, and the page total is 5 + 2 = 7.
            Assert.Equal((true, "Tea 5,Cake 2", "Tea details", 7), (texts.Contains("Main"), Lines(stock), Line(stock, "Tea").ProductDetails, stock.InventoryStockNum));
            // With no pending requests, the owner's footer has neither Approve nor Leave.
            Assert.Equal(Captions(run, "Add", "Refresh"), Footer(run));
            await Toolbar(run, "SortNameAsc");
            Assert.Equal("Cake 2,Tea 5", Lines(stock));
            await Toolbar(run, "SortQuantAsc");
            Assert.Equal("Tea 5,Cake 2", Lines(stock));
            await run.Back();
            run.Page<InventoryPage>();
            // Viewing and sorting change nothing on the server.
            Assert.Equal(5, Qty(s.Main, s.Tea));
        }

        [Fact]
        public async Task AddStockChecksProductAndQuantityThenAddsTheLine()
        {
            var s = NewShop();
            using var run = new AppRun();
            var stock = await OpenStock(run, await Open(run, s.Owner), "Back");
            await Tap(run, "Add");
            run.Page<AddStockItemPage>();
            // The quantity entry is the one without a placeholder, so it is found by a null
            // placeholder.
            await run.Fill(null, "3");
            // A quantity on its own is refused until a product is chosen.
            await Shows(run, "PlzAddProduct", "Add");
            await Tap(run, "TxtChooseProduct");
            await TapRow(run, ((ChooseProductPageVM)run.Page<ChooseProductPage>().BindingContext).ItemsList.Single(p => p.pr_name == "Cake"));
            // A non-numeric quantity and a zero quantity are each refused with their own message
            // before a valid one is accepted.
            foreach (var (quantity, error) in new[] { ("x", "PlzEntrNumericValue"), ("0", "PlzEntrPositiceVal") })
            {
                await run.Fill(null, quantity);
                await Shows(run, error, "Add");
            }
            await run.Fill(null, "3");
            await run.Fill(run.Phraze("Fld_AddNotes"), "first delivery");
            await Shows(run, "Stock_Added", "Add");
            run.Page<InventoryStockPage>();
            // A new line starts at the entered amount: the page line, its total and the server all
            // show 3.
            Assert.Equal(("Cake 3", 3, 3), (Lines(stock), stock.InventoryStockNum, Qty(s.Back, s.Cake)));
            var t = LastTransaction(s);
            // Added stock has no source inventory, which the transaction records as 0.
            Assert.Equal((0, s.Back, s.Cake, 3, "first delivery"), (t.FromInvId, t.ToInvId, t.ProductId, t.Quantity, t.Notes));
        }

        [Fact]
        public async Task TappingAStockLineSetsANewTotalAndZeroRemovesIt()
        {
            var s = NewShop();
            using var run = new AppRun();
            var stock = await OpenStock(run, await Open(run, s.Owner), "Main");
            await TapRow(run, Line(stock, "Tea"));
            // Tapping a line opens the stock form with the current total filled in; the value
            // entered is a new total, not a change.
            Assert.Equal("5", ((AddStockItemPageVM)run.Page<AddStockItemPage>().BindingContext).ProductQuantityTxt);
            // The same total, a negative value and text are each refused.
            foreach (var (quantity, error) in new[] { ("5", "StocknotChanged"), ("-1", "PlzEntrPositiceValOrZero"), ("many", "PlzEntrNumericValue") })
            {
                await run.Fill(null, quantity);
                await Shows(run, error, "UpdateIcon");
            }
            await run.Fill(null, "8");
            await Shows(run, "Stock_Updated", "UpdateIcon");
            // Setting 8 over 5 records a transaction of 8 - 5 = 3 and makes the page total 8 + 2 =
            // 10.
            Assert.Equal(("Tea 8,Cake 2", 10, 8, 3), (Lines(stock), stock.InventoryStockNum, Qty(s.Main, s.Tea), LastTransaction(s).Quantity));
            await TapRow(run, Line(stock, "Tea"));
            // A total of 0 deletes the line and is logged as -8, leaving only Cake at 2.
            await run.Fill(null, "0");
            await Shows(run, "Stock_Deleted", "UpdateIcon");
            run.Page<InventoryStockPage>();
            Assert.Equal(("Cake 2", 2, 0, -8), (Lines(stock), stock.InventoryStockNum, Qty(s.Main, s.Tea), LastTransaction(s).Quantity));
        }

        /// <summary> Add on the stock page of "Back", then source and product; "Back" itself is dimmed and does not react </summary>
        static async Task ChooseMove(AppRun run, string source, string product, string quantity)
        {
            await Tap(run, "Add");
            await Tap(run, "TxtChooseInventory");
            var sources = ((ChooseInventoryPageVM)run.Page<ChooseInventoryPage>().BindingContext).ItemsList;
            // The inventory being filled cannot be its own source: its row is dimmed and the tap
            // is ignored, so the chooser stays open.
            var here = Row(run, sources.Single(i => i.inv_name == "Back"));
            Assert.Equal((false, 0.5), (here.IsEnabled, ((ViewCell)here).View.Opacity));
            await TapRow(run, sources.Single(i => i.inv_name == "Back"));
            run.Page<ChooseInventoryPage>();
            await TapRow(run, sources.Single(i => i.inv_name == source));
            await Tap(run, "TxtChooseProduct");
            // Products are offered from the chosen source's stock lines.
            await TapRow(run, ((ChooseProductPageVM)run.Page<ChooseProductPage>().BindingContext).ItemsStockList.Single(l => l.ProductName == product));
            await run.Fill(null, quantity);
        }

        [Fact]
        public async Task MoveTakesStockFromAnotherInventoryAtOnceOrBuffersItForApproval()
        {
            // The member shares Back, the second inventory, but not Main or Side.
            var s = NewShop("Main,Back,Side", share: true);
            using (var run = new AppRun())
            {
                var stock = await OpenStock(run, await Open(run, s.Owner), "Back");
                // a line of "Main" is dropped when the source becomes "Side"
                await ChooseMove(run, "Main", "Tea", "1");
                // Tapping the shown source name reopens the chooser; picking Side drops the Tea
                // line chosen from Main, so Add asks for a product again.
                await run.Tap("Main");
                await TapRow(run, ((ChooseInventoryPageVM)run.Page<ChooseInventoryPage>().BindingContext).ItemsList.Single(i => i.inv_name == "Side"));
                await Shows(run, "PlzAddProduct", "Add");
                await run.Back();
                await ChooseMove(run, "Main", "Tea", "9");
                // 9 exceeds Main's 5 Tea and is refused; 4 then moves at once, leaving 5 - 4 = 1
                // in Main.
                await Shows(run, "QuantityOutOfStock", "Add");
                await run.Fill(null, "4");
                await Shows(run, "Stock_Added", "Add");
                var t = LastTransaction(s);
                Assert.Equal(("Tea 4", 1, 4, s.Main, s.Back, 4), (Lines(stock), Qty(s.Main, s.Tea), Qty(s.Back, s.Tea), t.FromInvId, t.ToInvId, t.Quantity));
            }
            using (var again = new AppRun())
            {
                var stock = await OpenStock(again, await Open(again, s.Member), "Back");
                await ChooseMove(again, "Main", "Cake", "2");
                // The member cannot reach Main, so the move is buffered as a request: no stock
                // changes, and one request from Main to Back for 2 is stored.
                await Shows(again, "Stock_Buffered", "Add");
                Assert.Equal(("Tea 4", 2, 0), (Lines(stock), Qty(s.Main, s.Cake), Qty(s.Back, s.Cake)));
                lock (Db) Assert.Equal((s.Main, s.Back, 2), Db.Requests.Where(r => r.AccountId == s.Ac).Select(r => (r.FromInvId, r.ToInvId, r.Quantity)).Single());
            }
        }

        [Fact]
        public async Task ApprovalsShowNotesAndApproveMovesOrDenyDropsTheRequest()
        {
            var s = NewShop(share: true);
            // Both moves are made by the member out of Main, so they wait as requests; only the
            // Tea request carries notes.
            Stock(s, s.Back, s.Tea, 2, s.Main, s.Member.Email, "for the party");
            Stock(s, s.Back, s.Cake, 1, s.Main, s.Member.Email);
            using var run = new AppRun();
            var list = await Open(run, s.Owner);
            Assert.Equal("inventory_approve.png", Item(list, "Main").Icon);
            var stock = await OpenStock(run, list, "Main");
            Assert.Equal(Captions(run, "Add", "Approve", "Refresh"), Footer(run));
            await Tap(run, "Approve");
            var requests = ((ApprovalsPageVM)run.Page<ApprovalsPage>().BindingContext).StockBufferList;
            var (tea, cake) = (requests.Single(r => r.ProductName == "Tea"), requests.Single(r => r.ProductName == "Cake"));
            // Icon 0 shows the request's notes, which appear in the printed output; Cake has no
            // notes, so its notes icon is hidden.
            Assert.Contains("for the party", await Shows(run, "UserNotes", () => TapIcon(run, tea, 0)));
            Assert.False(AppRun.Descendants(Row(run, cake)).OfType<View>().First(v => v.GestureRecognizers.Any()).IsVisible);
            run.Answer("Cancel");
            // Icon 1 approves; Cancel leaves both requests in place.
            await Shows(run, "ConfirmTransMove", () => TapIcon(run, tea, 1));
            lock (Db) Assert.Equal(2, Db.Requests.Count(r => r.AccountId == s.Ac));
            run.Answer("Yes");
            await Shows(run, "Stock_Added", () => TapIcon(run, tea, 1));
            run.Page<InventoryStockPage>();
            // The approval moves 2 Tea: Main drops from 5 to 3 and Back gets 2.
            Assert.Equal(("Tea 3,Cake 2", 3, 2), (Lines(stock), Qty(s.Main, s.Tea), Qty(s.Back, s.Tea)));
            // The transaction is recorded under the requesting member, with the request's notes.
            Assert.Equal((AppRun.UserId(s.Member.Email), "for the party"), (LastTransaction(s).UserId, LastTransaction(s).Notes));
            await Tap(run, "Approve");
            cake = ((ApprovalsPageVM)run.Page<ApprovalsPage>().BindingContext).StockBufferList.Single();
            run.Answer("Yes");
            // Icon 2 denies: the request is dropped, and Cake stays at 2 in Main and 0 in Back.
            await Shows(run, "Buffer_Deleted", () => TapIcon(run, cake, 2));
            Assert.Equal(("Tea 3,Cake 2", 2, 0), (Lines(stock), Qty(s.Main, s.Cake), Qty(s.Back, s.Cake)));
            lock (Db) Assert.DoesNotContain(Db.Requests, r => r.AccountId == s.Ac);
        }

        [Fact]
        public async Task LeaveUnsharesTheMemberAfterConfirmation()
        {
            var s = NewShop(share: true);
            // The member is added to Main as well, so leaving Back changes only Back's row.
            AppRun.Call(new { Action = "AddUserToInv", ItemID = s.Main, Email = s.Member.Email });
            using var run = new AppRun();
            var list = await Open(run, s.Member);
            await OpenStock(run, list, "Back");
            // A member of the inventory gets Leave in the footer.
            Assert.Equal(Captions(run, "Add", "Leave", "Refresh"), Footer(run));
            run.Answer("Cancel");
            // Cancel keeps the member on the stock page; Yes removes them and returns to the list,
            // where Back is now disabled.
            await Shows(run, "DelInventConfMe", "Leave");
            run.Page<InventoryStockPage>();
            run.Answer("Yes");
            await Shows(run, "User_Del_Success", "Leave");
            run.Page<InventoryPage>();
            Assert.False(Row(run, Item(list, "Back")).IsEnabled);
            lock (Db) Assert.Null(Db.InvMember(s.Back, AppRun.UserId(s.Member.Email)));
        }

        [Fact]
        public async Task ProductIconOrProductFrameOpensTheProduct()
        {
            var s = NewShop();
            using var run = new AppRun();
            var stock = await OpenStock(run, await Open(run, s.Owner), "Main");
            // The icon of a stock line opens the product form for its product.
            await TapIcon(run, Line(stock, "Tea"));
            Assert.Equal("Tea", ((AddProductPageVM)run.Page<AddProductPage>().BindingContext).InputName);
            await run.Back();
            // Tapping a stock line opens the stock form, and its frame showing the product name
            // opens the product.
            await TapRow(run, Line(stock, "Cake"));
            await run.Tap("Cake");
            Assert.Equal("Cake", ((AddProductPageVM)run.Page<AddProductPage>().BindingContext).InputName);
            // Neither way changes the stock.
            Assert.Equal((5, 2), (Qty(s.Main, s.Tea), Qty(s.Main, s.Cake)));
        }
    }
}
