/*
 * Works with Dropbox through the Dropbox.Api client, using the access token kept in the app's AppP
 * settings. Authorize shows the sign-in page in a modal WebView and stores the returned token,
 * after which IsLinked is true and the file calls can succeed; DeAuthorize clears the token. Each
 * file call opens its own DropboxClient on the current token and builds its path from the account
 * folder plus a file name. Errors are caught: listing and download give null, while delete and
 * upload give false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Dropbox.Api;
using Dropbox.Api.Files;
using Xamarin.Forms;

namespace mInventory.services
{
    /// <summary>
    /// Links the app to the user's Dropbox and keeps the product photos of each account in the
    /// folder /img/products/[account name].
    /// </summary>
    public class DropBoxService
    {
        /// <summary>
        /// Read when the service is created, so Application.Current must already be the App at that
        /// point, or every member that uses MyApp throws.
        /// </summary>
        private App MyApp = Application.Current as App;

        /// <summary> Raised once the user has signed in and the token is stored </summary>
        public event EventHandler OnAuthenticated;

        public bool IsLinked => !string.IsNullOrEmpty(MyApp.AppP.DropBoxAccessToken);

        /// <summary>
        /// For account name "shop", the path is the two image-folder keys joined, then "/shop"; the
        /// file calls then append "/" and the file name.
        /// </summary>
        private static string AccountFolder(string accountName)
        {
            return Keys.DropBox_ImagesFolder + Keys.DropBox_ImagesFolder_Products + "/" + accountName;
        }

        /// <summary>
        /// Opens Dropbox's sign-in page; the token comes back in the address the page is sent to.
        /// </summary>
        public async Task Authorize()
        {
            // A random value sent with the request and compared when the token comes back, so a
            // redirect that this call did not start is ignored.
            string state = Guid.NewGuid().ToString("N");
            Uri authorizeUri = DropboxOAuth2Helper.GetAuthorizeUri(OAuthResponseType.Token, Keys.DropBoxAppKey, Keys.DropBoxAppRedirectURI, state);
            var webView = new WebView { Source = new UrlWebViewSource { Url = authorizeUri.AbsoluteUri } };
            webView.Navigating += async (sender, e) =>
            {
                // Other addresses, such as the sign-in form's own pages, load normally; only the
                // redirect address is intercepted.
                if (!e.Url.StartsWith(Keys.DropBoxAppRedirectURI, StringComparison.OrdinalIgnoreCase))
                    return;
                // Cancelling stops the WebView from loading the redirect address; the token is
                // read from that address's fragment instead.
                e.Cancel = true;
                OAuth2Response result = DropboxOAuth2Helper.ParseTokenFragment(new Uri(e.Url));
                // The modal page closes before the state check, so it also closes when the state
                // does not match and no token is stored.
                await NavHelper.PopModalAsync();
                if (result.State != state)
                    return;
                MyApp.AppP.DropBoxAccessToken = result.AccessToken;
                OnAuthenticated?.Invoke(this, EventArgs.Empty);
            };
            await NavHelper.PushModalAsync(new ContentPage { Content = webView });
        }

        public Task DeAuthorize()
        {
            MyApp.AppP.DropBoxAccessToken = null;
            return Task.CompletedTask;
        }

        /// <summary>
        /// The account's remote photos: Path is the file name, Name the image key before its
        /// time stamp. Null when the folder can't be read.
        /// </summary>
        public async Task<List<LocalImage>> ListRootFolder(string subFolder)
        {
            try
            {
                using (var client = new DropboxClient(MyApp.AppP.DropBoxAccessToken))
                {
                    ListFolderResult list = await client.Files.ListFolderAsync(AccountFolder(subFolder));
                    // Folders are skipped. For example, "chair_123.jpg" gives Name "chair" and
                    // Path "chair_123.jpg". A name with no underscore gives an empty Name, because
                    // Math.Max turns -1 into 0.
                    return list.Entries.Where(e => e.IsFile).Select(e => new LocalImage
                    {
                        Name = e.Name.Substring(0, Math.Max(0, e.Name.LastIndexOf('_'))),
                        Path = e.Name,
                        AccountName = subFolder
                    }).ToList();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<bool> DeleteFile(string path, string subFolder)
        {
            try
            {
                using (var client = new DropboxClient(MyApp.AppP.DropBoxAccessToken))
                    await client.Files.DeleteV2Async(AccountFolder(subFolder) + "/" + path);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public async Task<bool> UploadFile(string fileName, byte[] content, string accountName)
        {
            // Null content is refused before any client is opened.
            if (content == null)
                return false;
            try
            {
                using (var client = new DropboxClient(MyApp.AppP.DropBoxAccessToken))
                using (var body = new MemoryStream(content))
                    await client.Files.UploadAsync(AccountFolder(accountName) + "/" + fileName, WriteMode.Overwrite.Instance, body);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public async Task<byte[]> Download(string path, string subFolder)
        {
            try
            {
                // The response is disposed once its bytes are read, which releases the download
                // stream.
                using (var client = new DropboxClient(MyApp.AppP.DropBoxAccessToken))
                using (var response = await client.Files.DownloadAsync(AccountFolder(subFolder) + "/" + path))
                    return await response.GetContentAsByteArrayAsync();
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
