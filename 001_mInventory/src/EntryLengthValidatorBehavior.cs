/*
 * Limits input length. Attached to an Entry or Editor, it listens to TextChanged, and when the new
 * text is longer than MaxLength it writes back only the first MaxLength characters. That write
 * raises TextChanged again, but the text now fits, so nothing more happens.
 */
using Xamarin.Forms;

namespace mInventory
{
    /// <summary>
    /// Cuts the text of an entry or editor to MaxLength characters whenever it grows longer.
    /// </summary>
    public class LengthValidatorBehavior<T> : Behavior<T> where T : InputView
    {
        /// <summary>
        /// At zero or below, which is the default, the text is never cut.
        /// </summary>
        public int MaxLength { get; set; }

        protected override void OnAttachedTo(T view)
        {
            base.OnAttachedTo(view);
            view.TextChanged += OnTextChanged;
        }

        protected override void OnDetachingFrom(T view)
        {
            view.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(view);
        }

        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (MaxLength > 0 && e.NewTextValue != null && e.NewTextValue.Length > MaxLength)
            {
                ((T)sender).Text = e.NewTextValue.Substring(0, MaxLength);
            }
        }
    }

    public class EntryLengthValidatorBehavior : LengthValidatorBehavior<Entry>
    {
    }
}
