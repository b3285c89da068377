/*
 * Shows the login info dialog and returns a bool result.
 */
namespace Client.Management.DeviceWarranty.Private.UI
{
    internal interface ILoginInfoDialogService
    {
        bool ShowDialog();
    }
}
