/*
 * Two modes for opening a dialog: adding an entry or editing one.
 */
namespace Client.Configuration.Devices.ExternalEventManagement.Private
{
    internal enum OpenDialogMode
    {
        Add,
        Edit
    }
}
