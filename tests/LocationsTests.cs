/*
 * Tests the locations screens end to end: the top-level list, adding, editing, deleting,
 * duplicating, browsing a location's contents and its add menu. Each test seeds records through
 * backend actions sent with AppRun.Call, then drives the app through an AppRun session. Assertions
 * check the rows shown, written as "name | details | count", and the stored records read back from
 * AppRun.Backend.Data. Before a step that should show a message, a test takes an output mark and
 * then checks only the output written after it.
 */
using System.Linq;
using System.Threading.Tasks;
using InventoryServer;
using Xamarin.Forms;
using Xunit;

namespace mInventory.Tests
{
    /// <summary> Issue "Jobs: locations" </summary>
    public class LocationsTests
    {
        (string Name, string Email, string Password) user = AppRun.NewUser();
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own user and "Shop"
        /// account, and the account-filtered lookups below see only that test's records.
        /// </summary>
        int account, owner;

        public LocationsTests()
        {
            account = AppRun.NewAccount(user.Email, "Shop");
            // The user's id is sent as ActionOwner in every seeding call.
            owner = AppRun.UserId(user.Email);
        }

        /// <summary>
        /// A parent of 0 makes a top-level location, as the stored ParentId of 0 in later tests
        /// shows. Details are always "d " plus the name, which is why rows read "House | d House |
        /// 0".
        /// </summary>
        int NewLocation(string name, int parent = 0)
        {
            AppRun.Call(new { Action = "AddLocation", ID = 0, LocationName = name, LocationDetail = "d " + name, ParentID = parent, ActionOwner = owner, AccountID = account });
            // The id is read back by name, so names must be unique within the account. If the add
            // failed, the lookup returns null and .Id throws.
            return Location(name).Id;
        }

        /// <summary>
        /// Tests pass a location of 0 to create a product that sits in no location.
        /// </summary>
        int NewProduct(string name, int location)
        {
            AppRun.Call(new { Action = "AddProduct", PrName = name, PrDetail = "d " + name, ActionOwner = owner, AccountID = account, LocationID = location });
            return Product(name).Id;
        }

        /// <summary>
        /// Reads happen under a lock on the backend data. SingleOrDefault returns null when nothing
        /// matches, which the delete test relies on, and throws if two records match.
        /// </summary>
        LocationRec Location(string name) { lock (AppRun.Backend.Data) return AppRun.Backend.Data.Locations.SingleOrDefault(l => l.AccountId == account && l.Name == name); }
        ProductRec Product(string name) { lock (AppRun.Backend.Data) return AppRun.Backend.Data.Products.SingleOrDefault(p => p.AccountId == account && p.Name == name); }

        /// <summary>
        /// Signs in with the fixed password "secret1" and goes Products menu, then Locations. The
        /// final Page call is made only for its check on the top page, and its result is discarded.
        /// </summary>
        async Task<AppRun> Locations(string email = null)
        {
            var run = new AppRun();
            await run.SignIn(email ?? user.Email, "secret1");
            await run.OpenAccount("Shop");
            await run.Tap(run.Phraze("Ph_Products"), run.Menu);
            await run.Tap(run.Phraze("Locations"));
            run.Page<LocationsPage>();
            return run;
        }

        /// <summary>
        /// Runs the toolbar command whose text is the translated option. Single throws if there is
        /// no such item or more than one.
        /// </summary>
        static Task Sort(AppRun run, string option) =>
            run.Do(() => run.Top.ToolbarItems.Single(t => t.Text == run.Phraze(option)).Command.Execute(null));

        /// <summary> Picks the parent on ChooseLocationPage from the location form </summary>
        static async Task Choose(AppRun run, string name)
        {
            // Opens the parent chooser through the view model command rather than a tap, then
            // picks the row by its name.
            await run.Do(() => ((AddLocationsPageVM)run.Top.BindingContext).SubLocationChooseCommand.Execute(null));
            await run.TapRow(name);
        }

        /// <summary>
        /// Collects the text of every label under the top page, in tree order. Tests use it to
        /// check whether a button is shown and the order of the trail.
        /// </summary>
        static string[] Captions(AppRun run) => AppRun.Descendants(run.Top).OfType<Label>().Select(l => l.Text).ToArray();

        [Fact]
        public async Task ListShowsTopLevelLocationsWithCountsAndIconsAndLeadsToContentsAndEdit()
        {
            // House has a child location but no products, and Shed holds one product. The rows
            // show 0 for House and 1 for Shed, so the third field counts products. Kitchen is not
            // top level and so is not listed.
            NewLocation("Kitchen", NewLocation("House"));
            NewProduct("Bolt", NewLocation("Shed"));
            var viewer = AppRun.NewUser("Viewer");
            AppRun.Call(new { Action = "AddUserToAc", ItemID = account, Email = viewer.Email, IsSpectator = true });
            using (var run = await Locations())
            {
                // Sorting by name descending fixes the row order to Shed, House.
                await Sort(run, "SortNameDesc");
                Assert.Equal(new[] { "Shed | d Shed | 1", "House | d House | 0" }, await run.Rows());
                // Shed gets the plain icon, while House, which has a child location, gets the
                // folder icon.
                Assert.Equal(new[] { "loc.svg", "foldercont.svg" }, await run.Ui(() => AppRun.Cells(run.Top)
                    .Select(c => AppRun.Descendants(((ViewCell)c).View).OfType<TintedCachedImage>().First().SvgSource).ToArray()));

                // Attic is created behind the open page and shows up, as the last row, only after
                // Refresh.
                NewLocation("Attic");
                await run.Tap(run.Phraze("Refresh"));
                Assert.Equal("Attic | d Attic | 0", (await run.Rows()).Last());

                // Tapping the row opens the location's contents, while tapping its icon opens the
                // edit form. Two Backs from the list return to ProductsPage.
                await run.TapRow("House");
                Assert.Equal("House", run.Page<LocationContentPage>().Title);
                await run.Back();
                await run.TapRow("House", icon: true);
                Assert.Equal("House", ((AddLocationsPageVM)run.Page<AddLocationPage>().BindingContext).InputName);
                await run.Back();
                await run.Back();
                run.Page<ProductsPage>();
            }
            // A spectator sees the list with no Add caption.
            using (var run = await Locations(viewer.Email))
                Assert.DoesNotContain(run.Phraze("Add"), Captions(run));
        }

        [Fact]
        public async Task AddChecksTheNameThenAddsTheLocationUnderAnOptionalParent()
        {
            int house = NewLocation("House");
            NewLocation("Shed");
            using (var run = await Locations())
            {
                await run.Tap(run.Phraze("Add"));
                await run.Fill(run.Phraze("EnterLocName"), "Ga");
                // "Ga" is two characters and is refused as too short; the mark limits the check to
                // this tap's output.
                int mark = run.OutputMark();
                await run.Tap(run.Phraze("Add"));
                Assert.Contains(run.Phraze("FldIsShort"), run.OutputSince(mark));

                await run.Fill(run.Phraze("EnterLocName"), "Garage");
                await run.Fill(run.Phraze("EnterLocDet"), "car");
                await Choose(run, "Shed");
                var vm = (AddLocationsPageVM)run.Page<AddLocationPage>().BindingContext;
                Assert.Equal("Shed", vm.ParentLocationName);
                // Clearing the chosen parent disables the clear icon and saves the location with
                // ParentId 0.
                await run.Do(() => vm.ChooseParentCommandDel.Execute(null));
                Assert.False(vm.isEnabledDeleteParentIcon);
                await run.Tap(run.Phraze("Add"));
                Assert.Equal(("car", 0), (Location("Garage").Details, Location("Garage").ParentId));
                Assert.Contains("Garage | car | 0", await run.Rows());

                await run.Tap(run.Phraze("Add"));
                await run.Fill(run.Phraze("EnterLocName"), "Cellar");
                await Choose(run, "House");
                await run.Tap(run.Phraze("Add"));
                run.Page<LocationsPage>();
                Assert.Equal(house, Location("Cellar").ParentId);
                // Cellar now sits under House, so it is absent from the top-level rows.
                Assert.DoesNotContain(await run.Rows(), r => r.StartsWith("Cellar"));
            }
        }

        [Fact]
        public async Task EditChangesNameDetailsAndParentButNotToItself()
        {
            int house = NewLocation("House");
            int shed = NewLocation("Shed");
            using (var run = await Locations())
            {
                await run.TapRow("Shed", icon: true);
                await run.Back();
                await run.TapRow("Shed", icon: true);
                int mark = run.OutputMark();
                // Choosing the location itself as its parent is refused with a message.
                await Choose(run, "Shed");
                Assert.Contains("Parent location cannot be same as current", run.OutputSince(mark));

                await Choose(run, "House");
                await run.Fill(run.Phraze("EnterLocName"), "Barn");
                await run.Fill(run.Phraze("EnterLocDet"), "wooden");
                await run.Tap(run.Phraze("UpdateIcon"));

                run.Page<LocationsPage>();
                var barn = Location("Barn");
                // The edit keeps Shed's id, so it renames the record in place. Because Barn now
                // sits under House, only House remains at top level.
                Assert.Equal((shed, "wooden", house), (barn.Id, barn.Details, barn.ParentId));
                Assert.Equal(new[] { "House | d House | 0" }, await run.Rows());
            }
        }

        [Fact]
        public async Task DeleteAfterConfirmKeepsChildrenAndProductsReachable()
        {
            int house = NewLocation("House");
            NewLocation("Kitchen", house);
            NewProduct("Bolt", house);
            using (var run = await Locations())
            {
                await run.TapRow("House", icon: true);
                // Answers are queued before the tap that raises the prompt. Cancel leaves House in
                // place.
                run.Answer(run.Phraze("Cancel"));
                await run.Tap(run.Phraze("DeleteIcon"));
                Assert.NotNull(Location("House"));

                run.Answer(run.Phraze("Yes"));
                int mark = run.OutputMark();
                await run.Tap(run.Phraze("DeleteIcon"));
                Assert.Contains(run.Phraze("DelLocConf"), run.OutputSince(mark));
                run.Page<LocationsPage>();
                Assert.Null(Location("House"));
                // Deleting House moves its child location to top level and clears the product's
                // location, so both end with 0.
                Assert.Equal((0, 0), (Location("Kitchen").ParentId, Product("Bolt").LocationId));
                Assert.Equal(new[] { "Kitchen | d Kitchen | 0" }, await run.Rows());

                await run.TapRow("Kitchen", icon: true);
                run.Answer(run.Phraze("Yes"));
                await run.Tap(run.Phraze("DeleteIcon"));
                Assert.Empty(await run.Rows());
            }
        }

        [Fact]
        public async Task DuplicateNeedsANewNameThenAddsACopy()
        {
            int house = NewLocation("House");
            int shed = NewLocation("Shed", house);
            using (var run = await Locations())
            {
                // Shed is opened from inside House's contents.
                await run.TapRow("House");
                await run.TapRow("Shed", icon: true);
                int mark = run.OutputMark();
                run.Answer(run.Phraze("Yes"));
                await run.Tap(run.Phraze("Copy"));
                // Copying with the name unchanged is refused even after Yes.
                Assert.Contains("You must change the item name to duplicate it", run.OutputSince(mark));

                await run.Fill(run.Phraze("EnterLocName"), "Shed 2");
                run.Answer(run.Phraze("Yes"));
                await run.Tap(run.Phraze("Copy"));
                var copy = Location("Shed 2");
                Assert.NotEqual(shed, copy.Id);
                // The copy gets a new id but keeps its details and parent, and the original keeps
                // its name and id.
                Assert.Equal(("d Shed", house), (copy.Details, copy.ParentId));
                Assert.Equal(("Shed", shed), (Location("Shed").Name, Location("Shed").Id));
                Assert.Contains("Shed 2 | d Shed | 0", await run.Rows());
            }
        }

        [Fact]
        public async Task ContentsListChildLocationsThenProductsUnderATappableTrail()
        {
            int house = NewLocation("House"), kitchen = NewLocation("Kitchen", house);
            NewLocation("Drawer", kitchen);
            NewProduct("Bolt", kitchen);
            NewProduct("Anchor", kitchen);
            NewProduct("Clamp", house);
            using (var run = await Locations())
            {
                await run.TapRow("House");
                await Sort(run, "SortNameAsc");
                // Child locations are listed before products. Kitchen's 2 counts its two products,
                // not its child location Drawer.
                Assert.Equal(new[] { "Kitchen | d Kitchen | 2", "Clamp | d Clamp | 0" }, await run.Rows());
                await run.TapRow("Kitchen");
                Assert.Equal("Kitchen", run.Top.Title);
                Assert.Equal(new[] { "Drawer | d Drawer | 0", "Anchor | d Anchor | 0", "Bolt | d Bolt | 0" }, await run.Rows());
                await run.TapRow("Drawer");
                // The trail starts at the root location and gives each deeper level a "/ " prefix.
                Assert.Equal(new[] { "House", "/ Kitchen", "/ Drawer" }, Captions(run).Take(3));

                // Tapping a trail entry goes back to that location's contents.
                await run.Tap("/ Kitchen");
                Assert.Equal("Kitchen", run.Top.Title);
                // A product row opens the product form, and a location's icon opens the location
                // form.
                await run.TapRow("Bolt");
                Assert.Equal("Bolt", ((AddProductPageVM)run.Page<AddProductPage>().BindingContext).InputName);
                await run.Back();
                await run.TapRow("Drawer", icon: true);
                Assert.Equal("Drawer", ((AddLocationsPageVM)run.Page<AddLocationPage>().BindingContext).InputName);
            }
        }

        [Fact]
        public async Task AddMenuPutsNewAndExistingItemsIntoTheLocationButRefusesACycle()
        {
            int house = NewLocation("House");
            NewLocation("Kitchen", house);
            NewLocation("Shed");
            using (var run = await Locations())
            {
                await run.TapRow("House");
                Assert.Equal(new[] { "Kitchen | d Kitchen | 0" }, await run.Rows());
                // Anchor is created with no location after the page is open. It is used below as
                // the existing product to move in.
                NewProduct("Anchor", 0);

                // The queued answer picks the action-sheet option that Add shows. A new product
                // made here is placed in House, and its form shows House as the location.
                run.Answer(run.Phraze("AddNewProductButton"));
                await run.Tap(run.Phraze("Add"));
                Assert.Contains("House", Captions(run));
                await run.Fill(run.Phraze("EnterPrName"), "Hammer");
                await run.Tap(run.Phraze("Add"));
                Assert.Equal(house, Product("Hammer").LocationId);

                run.Answer(run.Phraze("AddExistingProductButton"));
                await run.Tap(run.Phraze("Add"));
                await run.TapRow("Anchor");
                Assert.Equal(house, Product("Anchor").LocationId);

                run.Answer(run.Phraze("AddNewLocationButton"));
                await run.Tap(run.Phraze("Add"));
                // A new location added from here has House preset as its parent.
                Assert.Equal("House", ((AddLocationsPageVM)run.Page<AddLocationPage>().BindingContext).ParentLocationName);
                await run.Fill(run.Phraze("EnterLocName"), "Cellar");
                await run.Tap(run.Phraze("Add"));
                Assert.Equal(house, Location("Cellar").ParentId);

                run.Answer(run.Phraze("AddExistingLocButton"));
                await run.Tap(run.Phraze("Add"));
                await run.TapRow("Shed");
                Assert.Equal(house, Location("Shed").ParentId);
                // The rows list locations first and then products. No sort is applied in this
                // test.
                Assert.Equal(new[] { "Kitchen", "Shed", "Cellar", "Anchor", "Hammer" }, (await run.Rows()).Select(r => r.Split(" | ")[0]));

                // Inside Kitchen, choosing House as an existing location to add would make House a
                // child of its own child. It is refused with Invalid_Request, House stays top
                // level and Kitchen's page stays open.
                await run.TapRow("Kitchen");
                run.Answer(run.Phraze("AddExistingLocButton"));
                await run.Tap(run.Phraze("Add"));
                int mark = run.OutputMark();
                await run.TapRow("House");
                Assert.Contains(run.Phraze("Invalid_Request"), run.OutputSince(mark));
                Assert.Equal(0, Location("House").ParentId);
                Assert.Equal("Kitchen", run.Page<LocationContentPage>().Title);
            }
        }
    }
}
