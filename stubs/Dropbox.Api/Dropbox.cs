// Stand-in for the Dropbox.Api package (not served here; no Dropbox server exists here).
// The Dropbox account is a local folder: DropboxClient.StorageFolder (environment variable
// MINVENTORY_DROPBOX_DIR, else a folder under the temp path); Dropbox paths ("/img/a.jpg")
// are paths under it. The sign-in is a plain stand-in: the authorize address is the redirect
// address itself, carrying a new token, as if the user had signed in and allowed the app.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Dropbox.Api.Files;

namespace Dropbox.Api
{
    public class DropboxException : Exception
    {
        public DropboxException(string message) : base(message) { }
    }

    public class DropboxClient : IDisposable
    {
        public static string StorageFolder { get; set; } = string.IsNullOrEmpty(Environment.GetEnvironmentVariable("MINVENTORY_DROPBOX_DIR"))
            ? Path.Combine(Path.GetTempPath(), "minventory-dropbox") : Environment.GetEnvironmentVariable("MINVENTORY_DROPBOX_DIR");

        /// <summary>
        /// The token is only checked and then dropped, so any non-empty token works, unlike
        /// Dropbox.Api, which sends the token with each request.
        /// </summary>
        public DropboxClient(string oauth2AccessToken)
        {
            if (string.IsNullOrEmpty(oauth2AccessToken)) throw new ArgumentNullException(nameof(oauth2AccessToken));
        }

        public FilesRoutes Files { get; } = new FilesRoutes();
        public void Dispose() { }
    }

    public enum OAuthResponseType { Token }

    public class OAuth2Response
    {
        public OAuth2Response(string accessToken, string state) { AccessToken = accessToken; State = state; }
        public string AccessToken { get; }
        public string State { get; }
    }

    public static class DropboxOAuth2Helper
    {
        public static Uri GetAuthorizeUri(OAuthResponseType oauthResponseType, string clientId, string redirectUri, string state = null)
        {
            if (string.IsNullOrEmpty(clientId)) throw new ArgumentNullException(nameof(clientId));
            var token = Guid.NewGuid().ToString("N");
            return new Uri($"{redirectUri}#access_token={token}&token_type=bearer&state={Uri.EscapeDataString(state ?? "")}");
        }

        public static OAuth2Response ParseTokenFragment(Uri redirectedUri)
        {
            var f = new Dictionary<string, string>();
            foreach (var kv in redirectedUri.Fragment.TrimStart('#').Split('&').Select(p => p.Split(new[] { '=' }, 2)).Where(kv => kv.Length == 2))
                f[kv[0]] = Uri.UnescapeDataString(kv[1]);
            if (!f.TryGetValue("access_token", out var token)) throw new ArgumentException("The redirect address holds no access token.");
            f.TryGetValue("state", out var state);
            return new OAuth2Response(token, state);
        }
    }
}

namespace Dropbox.Api.Files
{
    public class Metadata
    {
        public string Name { get; internal set; }
        public bool IsFile => this is FileMetadata;
    }

    public class FileMetadata : Metadata { }

    public class FolderMetadata : Metadata { }

    public class ListFolderResult
    {
        public IList<Metadata> Entries { get; internal set; }
    }

    public class DeleteResult { }

    public class WriteMode
    {
        public sealed class Overwrite : WriteMode { public static readonly Overwrite Instance = new Overwrite(); }
    }

    public sealed class DownloadResponse : IDisposable
    {
        readonly byte[] content;
        internal DownloadResponse(byte[] content) { this.content = content; }
        public Task<byte[]> GetContentAsByteArrayAsync() => Task.FromResult(content);
        public void Dispose() { }
    }

    /// <summary>The client's file calls; errors are DropboxExceptions named like Dropbox's
    /// ("path/not_found/", "path/conflict/file/", ...).</summary>
    public class FilesRoutes
    {
        public Task<ListFolderResult> ListFolderAsync(string path) => Run(() =>
        {
            // Both "" and "/" resolve to the root here, while Dropbox takes only "" for the root.
            // All entries come back in one result, with no paging cursor.
            var disk = Resolve(path, true);
            if (File.Exists(disk)) throw new DropboxException("path/not_folder/");
            if (!Directory.Exists(disk)) throw new DropboxException("path/not_found/");
            var entries = Directory.GetFileSystemEntries(disk).OrderBy(e => e, StringComparer.Ordinal)
                .Select(Meta).ToList();
            return new ListFolderResult { Entries = entries };
        });

        public Task<FileMetadata> UploadAsync(string path, WriteMode mode = null, Stream body = null) => Run(() =>
        {
            if (body == null) throw new ArgumentNullException(nameof(body));
            var disk = Resolve(path, false);
            if (Directory.Exists(disk) || (File.Exists(disk) && !(mode is WriteMode.Overwrite))) throw new DropboxException("path/conflict/file/");
            Directory.CreateDirectory(Path.GetDirectoryName(disk));
            using (var f = File.Create(disk)) body.CopyTo(f);
            return (FileMetadata)Meta(disk);
        });

        public Task<DownloadResponse> DownloadAsync(string path) => Run(() =>
        {
            var disk = Resolve(path, false);
            if (Directory.Exists(disk)) throw new DropboxException("path/not_file/");
            if (!File.Exists(disk)) throw new DropboxException("path/not_found/");
            return new DownloadResponse(File.ReadAllBytes(disk));
        });

        public Task<DeleteResult> DeleteV2Async(string path) => Run(() =>
        {
            var disk = Resolve(path, false);
            if (!File.Exists(disk) && !Directory.Exists(disk)) throw new DropboxException("path_lookup/not_found/");
            if (File.Exists(disk)) File.Delete(disk); else Directory.Delete(disk, true);
            return new DeleteResult();
        });

        /// <summary>"/a/b" → root/a/b; "" or "/" is the root, allowed only where rootOk.</summary>
        static string Resolve(string path, bool rootOk)
        {
            var parts = (path ?? "").Trim('/').Split('/');
            if (parts.Length == 1 && parts[0] == "")
                return rootOk ? Directory.CreateDirectory(DropboxClient.StorageFolder).FullName : throw new DropboxException("path/malformed_path/");
            if (parts.Any(p => p == "" || p == "." || p == ".." || p.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0))
                throw new DropboxException("path/malformed_path/");
            return Path.Combine(new[] { Directory.CreateDirectory(DropboxClient.StorageFolder).FullName }.Concat(parts).ToArray());
        }

        static Metadata Meta(string disk) =>
            Directory.Exists(disk) ? new FolderMetadata { Name = Path.GetFileName(disk) } : new FileMetadata { Name = Path.GetFileName(disk) };

        /// <summary>
        /// The work runs at once on the calling thread, and the task is already complete when it is
        /// returned, unlike Dropbox.Api, whose calls go over HTTP.
        /// </summary>
        static Task<T> Run<T>(Func<T> work)
        {
            try { return Task.FromResult(work()); }
            catch (IOException e) { return Task.FromException<T>(new DropboxException("path/conflict/ " + e.Message)); }
            catch (Exception e) { return Task.FromException<T>(e); }
        }
    }
}
