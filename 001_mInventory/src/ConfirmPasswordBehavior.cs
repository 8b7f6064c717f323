/*
 * An entry behavior for a confirm-password field that compares its text with a second Entry.
 * Setting CompareToEntry moves the TextChanged subscription from the old entry to the new one and
 * runs Validate at once. Typing in the other field then also reruns Check.
 */
using Xamarin.Forms;

namespace mInventory
{
    /// <summary>
    /// Valid while the entry's text equals the text of CompareToEntry; checked again when either
    /// entry changes.
    /// </summary>
    public class ConfirmPasswordBehavior : EntryValidatorBehavior
    {
        public static readonly BindableProperty CompareToEntryProperty =
            BindableProperty.Create(nameof(CompareToEntry), typeof(Entry), typeof(ConfirmPasswordBehavior), null,
                                    propertyChanged: OnCompareToEntryChanged);

        public Entry CompareToEntry
        {
            get { return (Entry)GetValue(CompareToEntryProperty); }
            set { SetValue(CompareToEntryProperty, value); }
        }

        static void OnCompareToEntryChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var behavior = (ConfirmPasswordBehavior)bindable;
            if (oldValue is Entry oldEntry) { oldEntry.TextChanged -= behavior.OnCompareTextChanged; }
            if (newValue is Entry newEntry) { newEntry.TextChanged += behavior.OnCompareTextChanged; }
            behavior.Validate();
        }

        void OnCompareTextChanged(object sender, TextChangedEventArgs e)
        {
            Validate();
        }

        protected override bool Check(string text)
        {
            // Null on either side counts as empty, so an empty entry with no CompareToEntry set is
            // valid.
            return (text ?? "") == (CompareToEntry?.Text ?? "");
        }
    }
}
