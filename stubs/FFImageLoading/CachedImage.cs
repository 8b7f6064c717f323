// Stand-in for the FFImageLoading packages (Forms, Svg.Forms, Transformations; not served here):
// the image views and the SVG image source the app uses. Nothing is decoded or drawn.
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : View
    {
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(CachedImage));
        public static readonly BindableProperty AspectProperty =
            BindableProperty.Create(nameof(Aspect), typeof(Aspect), typeof(CachedImage), Aspect.AspectFit);

        [TypeConverter(typeof(ImageSourceConverter))]
        public ImageSource Source { get => (ImageSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
        public Aspect Aspect { get => (Aspect)GetValue(AspectProperty); set => SetValue(AspectProperty, value); }
    }
}

namespace FFImageLoading.Svg.Forms
{
    /// <summary>An image source for an SVG file; keeps the file name.</summary>
    public class SvgImageSource : ImageSource
    {
        public string File { get; private set; }
        public override bool IsEmpty => string.IsNullOrEmpty(File);
        public static new SvgImageSource FromFile(string file) => new SvgImageSource { File = file };
        public override string ToString() => File;
    }

    public class SvgCachedImage : FFImageLoading.Forms.CachedImage { }
}

namespace FFImageLoading.Transformations
{
    /// <summary>The app imports this namespace; a tint is all it would apply.</summary>
    public class TintTransformation { }
}
