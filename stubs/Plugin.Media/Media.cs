// Stand-in for the Plugin.Media package (not served here). It is the phone's camera and
// gallery: each photo taken or picked is a real small JPEG (a colour gradient, made with
// StbImageWriteSharp) written into CrossMedia.PhotoFolder. CrossMedia.Cancel makes the next
// call return null, as when the user backs out of the camera or gallery.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;
using StbImageWriteSharp;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize { Small, Medium, Large, Full }

    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;
        public int CompressionQuality { get; set; } = 100;
    }

    public class StoreCameraMediaOptions : PickMediaOptions
    {
        public string Name { get; set; }
        public bool AllowCropping { get; set; }
        public bool? RotateImage { get; set; }
    }

    public sealed class MediaFile : IDisposable
    {
        public MediaFile(string path) { Path = path; }
        public string Path { get; }
        public void Dispose() { }
    }

    public interface IMedia
    {
        Task<bool> Initialize();
        bool IsCameraAvailable { get; }
        bool IsTakePhotoSupported { get; }
        bool IsPickPhotoSupported { get; }
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null);
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new Device();
        /// <summary>Where taken and picked photos are written.</summary>
        public static string PhotoFolder { get; } = Path.GetTempPath();
        /// <summary>True: the next TakePhotoAsync/PickPhotoAsync returns null (then resets).</summary>
        public static bool Cancel { get; set; }

        class Device : IMedia
        {
            int shots;
            public Task<bool> Initialize() => Task.FromResult(true);
            public bool IsCameraAvailable => true;
            public bool IsTakePhotoSupported => true;
            public bool IsPickPhotoSupported => true;

            public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions o)
            {
                var name = string.IsNullOrEmpty(o?.Name) ? $"IMG_{DateTime.Now:yyyyMMdd_HHmmss}.jpg" : o.Name;
                if (!Path.HasExtension(name)) name += ".jpg";
                return Photo(name, o?.CompressionQuality ?? 100);
            }

            public Task<MediaFile> PickPhotoAsync(PickMediaOptions o = null) =>
                Photo($"gallery_{Guid.NewGuid():N}.jpg", o?.CompressionQuality ?? 100);

            Task<MediaFile> Photo(string relPath, int quality)
            {
                if (Cancel) { Cancel = false; return Task.FromResult<MediaFile>(null); }
                const int w = 64, h = 48;
                int n = ++shots;
                var rgb = new byte[w * h * 3];
                for (int y = 0, i = 0; y < h; y++)
                    for (int x = 0; x < w; x++)
                    { rgb[i++] = (byte)(x * 255 / w); rgb[i++] = (byte)(y * 255 / h); rgb[i++] = (byte)(n * 47); }
                var path = Path.Combine(PhotoFolder, relPath);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                using (var f = File.Create(path))
                    new ImageWriter().WriteJpg(rgb, w, h, ColorComponents.RedGreenBlue, f, Math.Max(1, Math.Min(100, quality)));
                return Task.FromResult(new MediaFile(path));
            }
        }
    }
}
