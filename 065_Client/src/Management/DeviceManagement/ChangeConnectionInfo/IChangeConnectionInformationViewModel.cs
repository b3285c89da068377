/*
 * Dialog view model exposing ShowReplaceDeviceDialogResult as a read-only flag.
 */
namespace Client.Management.DeviceManagement.ChangeConnectionInfo;

using Telvonex.UI.Mvvm;

interface IChangeConnectionInformationViewModel : IDialogViewModelBase
{
    bool ShowReplaceDeviceDialogResult { get; }
}
