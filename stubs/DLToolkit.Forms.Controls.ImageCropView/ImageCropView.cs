// Stand-in for the DLToolkit.Forms.Controls.ImageCropView package (not served here): a view
// holding an image that it crops for real (centre crop to the view's aspect ratio) and
// encodes as JPEG, with StbImageSharp / StbImageWriteSharp. No panning or zooming.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using StbImageSharp;
using StbImageWriteSharp;
using Xamarin.Forms;

namespace DLToolkit.Forms.Controls
{
    public class ImageCropView : ContentView
    {
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(ImageCropView));

        [Xamarin.Forms.TypeConverter(typeof(ImageSourceConverter))]
        public ImageSource Source { get => (ImageSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }

        /// <summary>The part of the source with the view's aspect ratio (square when the view has
        /// no size), taken from the centre, as a JPEG stream at the given quality (1-100).</summary>
        public async Task<Stream> GetImageAsJpegAsync(int quality = 90)
        {
            byte[] bytes;
            switch (Source)
            {
                case FileImageSource f: bytes = File.ReadAllBytes(f.File); break;
                case StreamImageSource s:
                    using (var src = await s.Stream(CancellationToken.None))
                    using (var mem = new MemoryStream()) { await src.CopyToAsync(mem); bytes = mem.ToArray(); }
                    break;
                default: throw new NotSupportedException("No file or stream image to crop.");
            }
            double w = Width > 0 ? Width : WidthRequest, h = Height > 0 ? Height : HeightRequest;
            double aspect = w > 0 && h > 0 ? w / h : 1;
            return await Task.Run(() => Crop(bytes, aspect, Math.Max(1, Math.Min(100, quality))));
        }

        static Stream Crop(byte[] bytes, double aspect, int quality)
        {
            var img = ImageResult.FromMemory(bytes, StbImageSharp.ColorComponents.RedGreenBlue);
            int cw = img.Width, ch = img.Height;
            if ((double)cw / ch > aspect) cw = Math.Max(1, (int)Math.Round(ch * aspect));
            else ch = Math.Max(1, (int)Math.Round(cw / aspect));
            int x0 = (img.Width - cw) / 2, y0 = (img.Height - ch) / 2;
            var data = new byte[cw * ch * 3];
            for (int y = 0; y < ch; y++)
                Buffer.BlockCopy(img.Data, ((y0 + y) * img.Width + x0) * 3, data, y * cw * 3, cw * 3);
            var result = new MemoryStream();
            new ImageWriter().WriteJpg(data, cw, ch, StbImageWriteSharp.ColorComponents.RedGreenBlue, result, quality);
            result.Position = 0;
            return result;
        }
    }
}
