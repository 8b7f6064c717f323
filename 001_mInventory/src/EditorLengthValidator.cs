namespace mInventory
{
    /// <summary> The length limit of LengthValidatorBehavior for an editor </summary>
    public class EditorLengthValidator : LengthValidatorBehavior<Xamarin.Forms.Editor>
    {
    }
}
