using Xamarin.Forms;

namespace mInventory
{
    /// <summary>
    /// Cuts the editor's text to MaxLength characters whenever it grows longer.
    /// </summary>
    public class EditorLengthValidator : Behavior<Editor>
    {
        public int MaxLength { get; set; }

        protected override void OnAttachedTo(Editor editor)
        {
            base.OnAttachedTo(editor);
            editor.TextChanged += OnTextChanged;
        }

        protected override void OnDetachingFrom(Editor editor)
        {
            editor.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(editor);
        }

        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (MaxLength > 0 && e.NewTextValue != null && e.NewTextValue.Length > MaxLength)
            {
                ((Editor)sender).Text = e.NewTextValue.Substring(0, MaxLength);
            }
        }
    }
}
