/*
 * Adds two bindable properties to FFImageLoading's CachedImage. TintColor is stored with
 * transparent as its default. SvgSource has a change callback that turns a file name into an
 * SvgImageSource and sets it as Source.
 */
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using Xamarin.Forms;

namespace mInventory
{
    /// <summary>
    /// Cached image drawn in one colour; an SVG file set through SvgSource becomes its Source.
    /// </summary>
    public class TintedCachedImage : CachedImage
    {
        public static readonly BindableProperty TintColorProperty =
            BindableProperty.Create(nameof(TintColor), typeof(Color), typeof(TintedCachedImage), Color.Transparent);

        /// <summary>
        /// The callback runs only when the value changes, and setting it to null clears Source. If
        /// Source is set directly afterwards, it stays until SvgSource changes again.
        /// </summary>
        public static readonly BindableProperty SvgSourceProperty =
            BindableProperty.Create(nameof(SvgSource), typeof(string), typeof(TintedCachedImage), null,
                propertyChanged: (bindable, oldValue, newValue) =>
                    ((TintedCachedImage)bindable).Source = newValue == null ? null : SvgImageSource.FromFile((string)newValue));

        public Color TintColor
        {
            get => (Color)GetValue(TintColorProperty);
            set => SetValue(TintColorProperty, value);
        }

        public string SvgSource
        {
            get => (string)GetValue(SvgSourceProperty);
            set => SetValue(SvgSourceProperty, value);
        }
    }
}
