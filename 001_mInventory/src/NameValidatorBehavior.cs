namespace mInventory
{
    /// <summary>
    /// Person name check, the same as BaseEntryValidation's "PersonName" rules: at least 3
    /// characters, only letters and spaces.
    /// </summary>
    public class NameValidatorBehavior : EntryValidatorBehavior
    {
        protected override bool Check(string text)
        {
            return new BaseEntryValidation().BasicValidation(text, "PersonName").Count == 0;
        }
    }
}
