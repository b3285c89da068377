/*
 * Dialog view model that exposes the old and new device view models passed to its constructor as
 * read-only properties for binding.
 */
using Client.Management.DeviceManagement.List.DeviceList;

namespace Client.Management.DeviceManagement.Replace;

internal class SuccessfullyReplacedDeviceDialogViewModel : Telvonex.UI.Mvvm.DialogViewModelBase
{
    public SuccessfullyReplacedDeviceDialogViewModel(
        DeviceViewModel oldDevice,
        DeviceViewModel newDevice)
    {
        OldDevice = oldDevice;
        NewDevice = newDevice;
    }

    public DeviceViewModel OldDevice { get; }

    public DeviceViewModel NewDevice { get; }
}
