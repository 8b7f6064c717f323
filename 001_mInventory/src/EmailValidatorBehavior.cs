using System.Text.RegularExpressions;

namespace mInventory
{
    /// <summary>
    /// Email format check: one "@" with text before it and a dotted domain after it, no spaces.
    /// </summary>
    public class EmailValidatorBehavior : EntryValidatorBehavior
    {
        static readonly Regex EmailRegex = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

        /// <summary> True when the text is a valid email address. </summary>
        public static bool ValidateEmailInput(string email)
        {
            return email != null && EmailRegex.IsMatch(email);
        }

        protected override bool Check(string text)
        {
            return ValidateEmailInput(text);
        }
    }
}
