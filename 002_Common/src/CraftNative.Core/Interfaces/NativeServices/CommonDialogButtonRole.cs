namespace CraftNative.Core.Interfaces.NativeServices
{
    // The place of a button in a dialog's common button list.
    public enum CommonDialogButtonRole
    {
        OK,
        Cancel,
    }
}
