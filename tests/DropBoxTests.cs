/*
 * Drives the app's Dropbox backup page end to end. Each test makes a user and its accounts on the
 * server, points DropboxClient at a fresh local folder, starts the app, signs in and opens an
 * account. It then reaches the backup page through the side menu's settings and customize pages.
 * Photos are stored through the same media and image-row calls the product form uses, and the
 * remote side is read straight from the folder DropboxClient writes to. The link state, the
 * uploaded file names and the image rows are checked after each button tap.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.Host;
using Dropbox.Api;
using Xunit;

namespace mInventory.Tests
{
    /// <summary> Issue "Dropbox backup and restore of product photos" </summary>
    public class DropBoxTests
    {
        /// <summary>
        /// Needs the account home to be open, because the settings entry is looked up in the side
        /// menu of the master-detail page.
        /// </summary>
        static async Task<DropBoxPageVM> OpenBackupPage(AppRun run)
        {
            await run.Tap(run.Phraze("Ph_Settings"), run.Menu);
            await run.Tap(run.Phraze("Customize"));
            var customize = (CustomizePageVM)run.Page<CustomizePage>().BindingContext;
            await run.Do(() => customize.ItemClickedCommand.Execute(customize.ItemsList.Single(i => i.Name == "Backup/Restore")));
            return (DropBoxPageVM)run.Page<DropBoxPage>().BindingContext;
        }

        /// <summary> A photo of the product as the product form stores it: a file and its LocalImage row </summary>
        static Task<string> StorePhoto(AppRun run, int productId, string fileName, byte[] content) =>
            AndroidHost.RunAsync(async () =>
            {
                var saved = run.App.Media.SaveFromStream(fileName, content, true);
                string key = Keys.PhotoProductPrefix + productId;
                // A product has one image row under the prefixed key: the first photo inserts it
                // and later photos only change its path, which is how product 1's photo gets
                // replaced in the backup test.
                if (run.App.GetProductImage(key) == null) await run.App.SaveProductImage(key, saved.filePath);
                else run.App.UpdateProductImage(key, saved.filePath);
                return saved.filePath;
            });

        static async Task<AppRun> SignedInOnAccount(string account, string otherAccount = null)
        {
            var user = AppRun.NewUser("Ivy");
            AppRun.NewAccount(user.Email, account);
            if (otherAccount != null) AppRun.NewAccount(user.Email, otherAccount);
            // StorageFolder is static, so each test sets a fresh one before the app starts;
            // otherwise files uploaded by earlier tests would show up in Remote.
            DropboxClient.StorageFolder = Directory.CreateTempSubdirectory("dbx-").FullName;
            var run = new AppRun();
            await run.SignIn(user.Email, user.Password);
            await run.OpenAccount(account);
            return run;
        }

        /// <summary>
        /// Names are sorted so the assertions do not depend on the order in which the file system
        /// lists them.
        /// </summary>
        static string[] Remote(string account) =>
            Directory.GetFiles(Path.Combine(DropboxClient.StorageFolder, "img", "products", account)).Select(Path.GetFileName).OrderBy(n => n).ToArray();

        [Fact]
        public async Task LinkStoresTheTokenUntilUnlinked()
        {
            using (var run = await SignedInOnAccount("Attic"))
            {
                var page = await OpenBackupPage(run);
                Assert.False(page.IsDropBoxLinked);
                await run.Tap("Link DropbBox");
                run.Page<DropBoxPage>();
                Assert.True(page.IsDropBoxLinked);
                Assert.NotNull(run.App.AppP.DropBoxAccessToken);

                // Restart keeps the data folder, so the app comes back signed in on the accounts
                // page and only the account needs opening; the link must survive this.
                using (var again = run.Restart())
                {
                    await again.OpenAccount("Attic");
                    page = await OpenBackupPage(again);
                    Assert.True(page.IsDropBoxLinked);
                    await again.Tap("UnLink DropbBox");
                    Assert.False(page.IsDropBoxLinked);
                    Assert.Null(again.App.AppP.DropBoxAccessToken);
                }
            }
        }

        [Fact]
        public async Task BackupUploadsThePhotosReplacesChangedOnesAndPurgesLostRows()
        {
            using (var run = await SignedInOnAccount("Garage"))
            {
                var page = await OpenBackupPage(run);
                await run.Tap("Link DropbBox");
                await run.Tap("BackUp Images");
                // With no image rows, the backup stops with this status and uploads nothing.
                Assert.Equal("No local images found, skipping backup", page.StatusMessage);

                await StorePhoto(run, 1, "Product_1_100.jpg", new byte[] { 1 });
                await StorePhoto(run, 2, "Product_2_100.jpg", new byte[] { 2 });
                await run.Tap("BackUp Images");
                Assert.Equal(new[] { "Product_1_100.jpg", "Product_2_100.jpg" }, Remote("Garage"));

                // The second photo of product 2 is deleted at once, leaving its row pointing at a
                // missing file. The next backup drops that row, while the remote keeps the earlier
                // upload and product 1's new file replaces its old one.
                File.Delete(await StorePhoto(run, 2, "Product_2_200.jpg", new byte[] { 3 }));
                await StorePhoto(run, 1, "Product_1_200.jpg", new byte[] { 4 });
                await run.Tap("BackUp Images");
                Assert.Equal(new[] { "Product_1_200.jpg", "Product_2_100.jpg" }, Remote("Garage"));
                Assert.Null(await run.Ui(() => run.App.GetProductImage(Keys.PhotoProductPrefix + 2)));
                // The critical busy flag is cleared again once the backup has finished.
                Assert.False(page.IsBusyCritical);
            }
        }

        [Fact]
        public async Task RestoreDownloadsMissingPhotos()
        {
            using (var run = await SignedInOnAccount("Cellar"))
            {
                string path = await StorePhoto(run, 3, "Product_3_100.jpg", new byte[] { 5, 6 });
                await OpenBackupPage(run);
                await run.Tap("Link DropbBox");
                await run.Tap("BackUp Images");
                // Removing the local file is what makes the photo missing for the restore to bring
                // back.
                File.Delete(path);

                await run.Tap("Restore Images");
                string restored = await run.Ui(() => run.App.GetProductImage(Keys.PhotoProductPrefix + 3));
                Assert.Equal(new byte[] { 5, 6 }, File.ReadAllBytes(restored));
            }
        }

        [Fact]
        public async Task DeleteAllImagesRemovesOnlyThisAccountsPhotos()
        {
            using (var run = await SignedInOnAccount("Loft", "Shed"))
            {
                // Stored while the first account is open, so it belongs to that account and must
                // survive a delete-all run in the second account.
                string other = await StorePhoto(run, 5, "Product_5_100.jpg", new byte[] { 8 });
                await run.Tap(run.Phraze("Ph_Accounts"), run.Menu);
                await run.OpenAccount("Shed");
                string mine = await StorePhoto(run, 4, "Product_4_100.jpg", new byte[] { 7 });
                await OpenBackupPage(run);
                await run.Tap("Link DropbBox");

                // Dialogs take their answers from a queue, so the confirmation has to be queued
                // before the tap that shows it.
                run.Answer("Yes");
                await run.Tap("Delete All Images");
                Assert.False(File.Exists(mine));
                Assert.Null(await run.Ui(() => run.App.GetProductImage(Keys.PhotoProductPrefix + 4)));
                Assert.True(File.Exists(other));
                Assert.NotNull(await run.Ui(() => run.App.GetProductImage(Keys.PhotoProductPrefix + 5)));
            }
        }
    }
}
