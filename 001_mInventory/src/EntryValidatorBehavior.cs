using System.Linq;
using Xamarin.Forms;

namespace mInventory
{
    /// <summary>
    /// Base of the entry validators: checks the text on every change and shows the entry's text
    /// in red while any validator attached to it finds the text invalid.
    /// </summary>
    public abstract class EntryValidatorBehavior : Behavior<Entry>
    {
        public bool IsValid { get; private set; }

        protected Entry AttachedEntry { get; private set; }

        protected abstract bool Check(string text);

        protected override void OnAttachedTo(Entry entry)
        {
            base.OnAttachedTo(entry);
            AttachedEntry = entry;
            entry.TextChanged += OnTextChanged;
            Validate();
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnTextChanged;
            AttachedEntry = null;
            base.OnDetachingFrom(entry);
        }

        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            Validate();
        }

        protected void Validate()
        {
            if (AttachedEntry == null) { return; }
            IsValid = Check(AttachedEntry.Text);
            bool allValid = AttachedEntry.Behaviors.OfType<EntryValidatorBehavior>().All(b => b.IsValid);
            AttachedEntry.TextColor = allValid ? Color.Default : Color.Red;
        }
    }
}
