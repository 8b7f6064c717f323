/*
 * Drives the products screens end to end through AppRun. Each test first seeds the backend
 * directly with helper calls for locations, products and stock. It then signs in, opens the
 * products page from the menu and acts on the UI as a user would. Results are checked in three
 * places: the rows and pages the UI shows, the backend records read under a lock on its data, and
 * the photo files and LocalImage table the app keeps in its own data folder. xUnit builds a new
 * instance for each test, so every test gets its own user and account from the field initialiser
 * and the constructor.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using InventoryServer;
using SQLite;
using Xamarin.Forms;
using Xunit;

namespace mInventory.Tests
{
    /// <summary> Issue "Jobs: products and their photos" </summary>
    public class ProductsTests
    {
        (string Name, string Email, string Password) user = AppRun.NewUser();
        /// <summary>
        /// Set in the constructor and passed as AccountID and ActionOwner to the backend calls, so
        /// seeded data lands in this test's own account.
        /// </summary>
        int account, owner;

        public ProductsTests()
        {
            // Creates the account named Shop, which Products() opens by that name after signing
            // in.
            account = AppRun.NewAccount(user.Email, "Shop");
            owner = AppRun.UserId(user.Email);
        }

        int NewLocation(string name)
        {
            AppRun.Call(new { Action = "AddLocation", ID = 0, LocationName = name, LocationDetail = "", ParentID = 0, ActionOwner = owner, AccountID = account });
            // The id is read back from the backend data by name; Last takes the final match in the
            // backend's list and throws if no location of that name was added.
            lock (AppRun.Backend.Data) return AppRun.Backend.Data.Locations.Last(l => l.Name == name).Id;
        }

        int NewProduct(string name, int location = 0)
        {
            AppRun.Call(new { Action = "AddProduct", PrName = name, PrDetail = "details of " + name, ActionOwner = owner, AccountID = account, LocationID = location });
            // Same lookup as for locations: the last backend product with this name gives the id,
            // and a missing one throws.
            lock (AppRun.Backend.Data) return AppRun.Backend.Data.Products.Last(p => p.Name == name).Id;
        }

        void AddStock(int product, int quantity)
        {
            // Each call adds a fresh inventory named Main for this account; the stock is then
            // moved into it from inventory 0 with the given quantity.
            AppRun.Call(new { Action = "Add_Inventory", InvName = "Main", InvDetail = "", ActionOwner = owner, AccountID = account });
            // The last inventory of this account in the backend list is the one just added, so the
            // stock lands there.
            int inv; lock (AppRun.Backend.Data) inv = AppRun.Backend.Data.Inventories.Last(i => i.AccountId == account).Id;
            AppRun.Call(new { Action = "AddStockItem", AccountID = account, FromInvID = 0, ToInvID = inv, ProductID = product, QuantityChange = quantity, OwnerID = owner, Notes = "" });
        }

        /// <summary>
        /// SingleOrDefault yields null once the product is gone or was never saved, which the
        /// validation and delete tests rely on; two same-named products in the account would throw.
        /// </summary>
        ProductRec Product(string name) { lock (AppRun.Backend.Data) return AppRun.Backend.Data.Products.SingleOrDefault(p => p.AccountId == account && p.Name == name); }

        /// <summary>
        /// Signs in, opens the Shop account, taps the products entry in the side menu and asserts
        /// the products page is on top; callers dispose the returned run with using.
        /// </summary>
        async Task<AppRun> Products(string email = null)
        {
            var run = new AppRun();
            await run.SignIn(email ?? user.Email, "secret1");
            await run.OpenAccount("Shop");
            await run.Tap(run.Phraze("Ph_Products"), run.Menu);
            run.Page<ProductsPage>();
            return run;
        }

        /// <summary>
        /// Folder where the app stores product photos; tests count its files to see photos added,
        /// replaced and removed.
        /// </summary>
        static string Images(AppRun run) => Path.Combine(run.DataFolder, "sdcard", "ItemsApp", "ItemsImages");

        /// <summary> The LocalImage rows in the app's SQLite file </summary>
        static LocalImage[] Rows(AppRun run)
        {
            // Opens the app's SQLite file on its own connection; if the LocalImage table does not
            // exist yet, an empty array is returned instead of querying a missing table.
            using (var db = new SQLiteConnection(Path.Combine(run.DataFolder, "files", "mInvData.db3")))
                return db.GetTableInfo("LocalImage").Count == 0 ? new LocalImage[0] : db.Table<LocalImage>().ToArray();
        }

        /// <summary> The file the product page shows in its photo area </summary>
        static Task<string> Shown(AppRun run) => run.Ui(() => (AppRun.Descendants(run.Top).OfType<TintedCachedImage>()
            .Single(i => i.Parent.GetType() == typeof(ContentView)).Source as FileImageSource)?.File);

        /// <summary>
        /// Every list cell's view must be of type T, which tells which list layout, icon or photo,
        /// is in use.
        /// </summary>
        static void AllCells<T>(AppRun run) => Assert.All(AppRun.Cells(run.Top), c => Assert.IsType<T>(((ViewCell)c).View));

        /// <summary> Answers the photo area's action sheet with the source </summary>
        static async Task Photo(AppRun run, string source)
        {
            // The answer is queued before the command runs, because the command opens the action
            // sheet that takes it.
            run.Answer(run.Phraze(source));
            await run.Do(() => ((AddProductPageVM)run.Top.BindingContext).addPhotoCommand.Execute(null));
        }

        [Fact]
        public async Task ListShowsProductsSortedWithTotalStockAndRefreshes()
        {
            // Bolt gets no stock and Anchor gets 7, so the two rows show different totals.
            NewProduct("Bolt");
            AddStock(NewProduct("Anchor"), 7);
            using (var run = await Products())
            {
                var page = run.Page<ProductsPage>();
                // Sorting by name descending puts Bolt before Anchor; each row reads name |
                // details | total stock.
                await run.Do(() => page.ToolbarItems.Single(t => t.Text == run.Phraze("SortNameDesc")).Command.Execute(null));
                Assert.Equal(new[] { "Bolt | details of Bolt | 0", "Anchor | details of Anchor | 7" }, await run.Rows());
                // The page model totals stock over all products: 0 + 7 = 7.
                Assert.Equal(7, ((ProductsPageVM)page.BindingContext).TotalStockAll);

                // Added on the backend while the page is open, so it only appears after Refresh;
                // in descending order Clamp sorts above Bolt and becomes row 0.
                NewProduct("Clamp");
                await run.Tap(run.Phraze("Refresh"));
                Assert.Equal("Clamp | details of Clamp | 0", (await run.Rows())[0]);

                // Going back from the products page opens the side menu rather than leaving the
                // app.
                await run.Back();
                Assert.True(((MasterDetailPage)run.App.MainPage).IsPresented);
            }
        }

        [Fact]
        public void MassAndVolumeQuantitiesUseTheRealUnitFactors()
        {
            var tons = new Models.ProductType { measuring_unit = (int)Models.ProductType.MeasuringUnit.Mass, mass_unit = (int)Models.ProductType.MassUnit.Ton };
            // The out value is discarded; only the resulting quantity is checked.
            tons.ComputeProdQuantityMass(1, 2, false, out _);
            Assert.Equal(2M, tons.quantity);
            // Each triple is the from unit, the to unit and the expected factor, compared to 4
            // decimal places; KG to Ton must give 0.001 and Ton to Pound 2204.6226.
            foreach (var (from, to, factor) in new[] { ("KG", "Ton", 0.001), ("Ton", "Pound", 2204.6226), ("Pound", "Ton", 0.00045359) })
                Assert.Equal(factor, (double)Models.ProductType.GetConvFactorMass(Enum.Parse<Models.ProductType.MassUnit>(from), Enum.Parse<Models.ProductType.MassUnit>(to)), 4);
            // Volume factors are checked the same way: Ft3 to Galons gives 7.4805 and the reverse
            // gives 0.1337.
            foreach (var (from, to, factor) in new[] { ("Ft3", "Galons", 7.4805), ("Galons", "Ft3", 0.1337) })
                Assert.Equal(factor, (double)Models.ProductType.GetConvFactorVol(Enum.Parse<Models.ProductType.VolumeUnit>(from), Enum.Parse<Models.ProductType.VolumeUnit>(to)), 4);
        }

        [Fact]
        public async Task PhotoViewShowsStoredPhotosAndSurvivesARestart()
        {
            NewProduct("Bolt");
            NewProduct("Anchor");
            using (var run = await Products())
            {
                await run.TapRow("Bolt");
                await Photo(run, "SourceCamera");
                // The file shown for Bolt is kept to compare with the photo list below.
                string photo = await Shown(run);
                await run.Back();

                // Cancelling the view choice leaves the default icon layout.
                run.Answer(run.Phraze("Cancel"));
                await run.Tap(run.Phraze("ViewIcon"));
                AllCells<Includes.ListViewItemIcon>(run);

                run.Answer(run.Phraze("ViewByPsPhoto"));
                await run.Tap(run.Phraze("ViewIcon"));
                // Maps each cell's product name to the file of the single Image inside that cell.
                var photos = await run.Ui(() => AppRun.Cells(run.Top).ToDictionary(c => ((Product)c.BindingContext).pr_name,
                    c => ((FileImageSource)AppRun.Descendants(((ViewCell)c).View).OfType<Image>().Single().Source).File));
                Assert.Equal(photo, photos["Bolt"]);
                // A product without a photo falls back to the no_image_back.png placeholder.
                Assert.Equal("no_image_back.png", photos["Anchor"]);

                using (var again = run.Restart())
                {
                    // The restarted app needs no new sign-in, only the account and the menu entry.
                    await again.OpenAccount("Shop");
                    await again.Tap(again.Phraze("Ph_Products"), again.Menu);
                    // Photo cells still show after the restart, so the chosen view is kept;
                    // choosing BasicView returns to icon cells.
                    AllCells<Includes.ListViewItemPhoto>(again);
                    again.Answer(again.Phraze("BasicView"));
                    await again.Tap(again.Phraze("ViewIcon"));
                    AllCells<Includes.ListViewItemIcon>(again);
                }
            }
        }

        [Fact]
        public async Task AddChecksTheNameThenAddsTheProductWithItsLocation()
        {
            int shed = NewLocation("Shed");
            using (var run = await Products())
            {
                await run.Tap(run.Phraze("Add"));
                run.Page<AddProductPage>();
                await run.Fill(run.Phraze("EnterPrName"), "Ax");
                // Output is read from this mark on, so only messages caused by this tap count.
                int mark = run.OutputMark();
                await run.Tap(run.Phraze("Add"));
                Assert.Contains(run.Phraze("FldIsShort"), run.OutputSince(mark));
                // A two-letter name is rejected as too short, and no product named Ax reaches the
                // backend.
                Assert.Null(Product("Ax"));

                await run.Fill(run.Phraze("EnterPrName"), "Hammer");
                await run.Fill(run.Phraze("EnterPrDetails"), "claw");
                // The location picker opens from the page model's command; tapping Shed returns to
                // the add page with that location set.
                await run.Do(() => ((AddProductPageVM)run.Top.BindingContext).locationCommand.Execute(null));
                run.Page<ChooseLocationPage>();
                await run.TapRow("Shed");
                run.Page<AddProductPage>();
                await run.Tap(run.Phraze("Add"));

                run.Page<ProductsPage>();
                Assert.Contains("Hammer | claw | 0", await run.Rows());
                var hammer = Product("Hammer");
                // The stored product carries both the entered details and the chosen location's
                // id.
                Assert.Equal(("claw", shed), (hammer.Details, hammer.LocationId));
            }
        }

        [Fact]
        public async Task EditKeepsOrChangesTheLocationAndIsReadOnlyForSpectators()
        {
            int shed = NewLocation("Shed"), attic = NewLocation("Attic");
            NewProduct("Bolt", shed);
            var viewer = AppRun.NewUser("Viewer");
            // A second user joins the account as a spectator for the read-only checks at the end.
            AppRun.Call(new { Action = "AddUserToAc", ItemID = account, Email = viewer.Email, IsSpectator = true });
            using (var run = await Products())
            {
                await run.TapRow("Bolt");
                run.Page<AddProductPage>();
                await run.Fill(run.Phraze("EnterPrDetails"), "m6 zinc");
                await run.Tap(run.Phraze("UpdateIcon"));
                run.Page<ProductsPage>();
                // Updating only the details keeps the product's location at Shed.
                Assert.Equal(("m6 zinc", shed), (Product("Bolt").Details, Product("Bolt").LocationId));

                await run.TapRow("Bolt");
                // Picking Attic through the location command moves the product to that location on
                // update.
                await run.Do(() => ((AddProductPageVM)run.Top.BindingContext).locationCommand.Execute(null));
                await run.TapRow("Attic");
                await run.Tap(run.Phraze("UpdateIcon"));
                Assert.Equal(attic, Product("Bolt").LocationId);
                Assert.Contains("Bolt | m6 zinc | 0", await run.Rows());
            }
            using (var run = await Products(viewer.Email))
            {
                // The spectator sees no Add label on the list, and the product page offers neither
                // update nor delete.
                Assert.DoesNotContain(run.Phraze("Add"), AppRun.Descendants(run.Top).OfType<Label>().Select(l => l.Text));
                await run.TapRow("Bolt");
                var captions = AppRun.Descendants(run.Page<AddProductPage>()).OfType<Label>().Select(l => l.Text).ToList();
                Assert.DoesNotContain(run.Phraze("UpdateIcon"), captions);
                Assert.DoesNotContain(run.Phraze("DeleteIcon"), captions);
            }
        }

        [Fact]
        public async Task DeleteIsRefusedWhileStockExistsAndTakesThePhotoAlong()
        {
            // Bolt holds 3 units and Anchor none, so only Anchor can be deleted.
            AddStock(NewProduct("Bolt"), 3);
            NewProduct("Anchor");
            using (var run = await Products())
            {
                await run.TapRow("Bolt");
                // Yes is queued for the confirmation, yet the delete is still refused because Bolt
                // has stock.
                run.Answer(run.Phraze("Yes"));
                int mark = run.OutputMark();
                await run.Tap(run.Phraze("DeleteIcon"));
                Assert.Contains(run.Phraze("Product_Delete_HaveStock"), run.OutputSince(mark));
                Assert.NotNull(Product("Bolt"));
                await run.Back();

                await run.TapRow("Anchor");
                await Photo(run, "SourceCamera");
                // Anchor gets a photo so the delete can be shown to remove it: one file before,
                // then no file and no LocalImage row after.
                Assert.Single(Directory.GetFiles(Images(run)));
                run.Answer(run.Phraze("Yes"));
                await run.Tap(run.Phraze("DeleteIcon"));

                run.Page<ProductsPage>();
                Assert.Null(Product("Anchor"));
                Assert.Equal(new[] { "Bolt | details of Bolt | 3" }, await run.Rows());
                Assert.Empty(Directory.GetFiles(Images(run)));
                Assert.Empty(Rows(run));

                // once another device removed the last product, a refresh empties the list
                lock (AppRun.Backend.Data) AppRun.Backend.Data.Stock.RemoveAll(s => s.ProductId == Product("Bolt").Id);
                // Deleted directly on the backend after its stock rows were removed above, since
                // the page refused the delete while stock existed.
                AppRun.Call(new { Action = "DeleteProduct", PrID = Product("Bolt").Id, ActionOwner = owner, AccountID = account });
                // Refresh must drop the product the page still lists, leaving no rows.
                await run.Tap(run.Phraze("Refresh"));
                Assert.Empty(await run.Rows());
            }
        }

        [Fact]
        public async Task PhotoFromCameraOrGalleryIsStoredReplacedAndDeleted()
        {
            int bolt = NewProduct("Bolt");
            using (var run = await Products())
            {
                await run.TapRow("Bolt");
                // With Cancel set, the camera request yields nothing, so no file is stored.
                Plugin.Media.CrossMedia.Cancel = true;
                await Photo(run, "SourceCamera");
                // The images folder may not exist yet, hence the Exists check before listing it.
                Assert.False(Directory.Exists(Images(run)) && Directory.GetFiles(Images(run)).Any());

                await Photo(run, "SourceCamera");
                string first = Assert.Single(Directory.GetFiles(Images(run)));
                Assert.Equal(first, await Shown(run));
                var row = Assert.Single(Rows(run));
                // The LocalImage row links the photo to the product by name, PhotoProductPrefix
                // plus the product id, and holds the file path and the account name.
                Assert.Equal((Keys.PhotoProductPrefix + bolt, first, "Shop"), (row.Name, row.Path, row.AccountName));

                await Task.Delay(1000); // file names carry the time to the second
                // A gallery pick replaces the camera photo: one file remains under a new name, it
                // is shown, and the single row points at it.
                await Photo(run, "SourceGallery");
                string second = Assert.Single(Directory.GetFiles(Images(run)));
                Assert.NotEqual(first, second);
                Assert.Equal(second, await Shown(run));
                Assert.Equal(second, Assert.Single(Rows(run)).Path);

                await Photo(run, "Delete");
                Assert.Empty(Directory.GetFiles(Images(run)));
                // The file is gone at once, while the row removal is only polled for.
                await AppRun.WaitFor(() => Rows(run).Length == 0); // the row is deleted without being awaited
                // With the photo deleted, the photo area has no file source left.
                Assert.Null(await Shown(run));

                await Photo(run, "SourceGallery");
                string third = Assert.Single(Directory.GetFiles(Images(run)));
                Assert.Equal(third, Assert.Single(Rows(run)).Path);
                await run.Back();
                await run.TapRow("Bolt");
                // Reopening the product shows the stored photo again.
                Assert.Equal(third, await Shown(run));
            }
        }

        [Fact]
        public async Task CropReplacesThePhotoWithTheCroppedJpegAndCancelLeavesIt()
        {
            NewProduct("Bolt");
            using (var run = await Products())
            {
                await run.TapRow("Bolt");
                await Photo(run, "SourceCamera");
                string photo = await Shown(run);

                await Photo(run, "SourceCrop");
                // The crop page's model holds the crop page itself as its CropperView.
                Assert.Same(run.Top, ((BaseVM)run.Page<ImageCropPage>().BindingContext).CropperView);
                await run.Tap(run.Phraze("Cancel"));
                run.Page<AddProductPage>();
                // Cancelling the crop returns to the product page with the original file
                // untouched.
                Assert.Equal(new[] { photo }, Directory.GetFiles(Images(run)));

                await Task.Delay(1000); // file names carry the time to the second
                await Photo(run, "SourceCrop");
                await run.Tap(run.Phraze("Crop"));
                run.Page<AddProductPage>();
                // Crop writes a new file and removes the old one, leaving exactly one.
                string cropped = Assert.Single(Directory.GetFiles(Images(run)));
                Assert.NotEqual(photo, cropped);
                // The cropped file must start with the JPEG start-of-image marker.
                Assert.Equal(new byte[] { 0xFF, 0xD8 }, File.ReadAllBytes(cropped).Take(2));
                Assert.Equal(cropped, await Shown(run));
                Assert.Equal(cropped, Assert.Single(Rows(run)).Path);
            }
        }

        [Fact]
        public async Task LocationIconOpensTheProductsLocation()
        {
            NewProduct("Bolt", NewLocation("Shed"));
            using (var run = await Products())
            {
                await run.TapRow("Bolt");
                // The location details command opens the page of the product's location, titled
                // with its name.
                await run.Do(() => ((AddProductPageVM)run.Top.BindingContext).LocationDetailsCommand.Execute(null));
                Assert.Equal("Shed", run.Page<LocationContentPage>().Title);
            }
        }
    }
}
