using System.Linq;

namespace mInventory
{
    /// <summary>
    /// Password rule of "RegisterPassReq": at least 6 characters and at least one number.
    /// </summary>
    public class PasswordValidationBehavior : EntryValidatorBehavior
    {
        public const int MinLength = 6;

        /// <summary> True when the password meets the rule. </summary>
        public static bool ValidatePasswordInput(string password)
        {
            return password != null && password.Length >= MinLength && password.Any(char.IsDigit);
        }

        protected override bool Check(string text)
        {
            return ValidatePasswordInput(text);
        }
    }
}
