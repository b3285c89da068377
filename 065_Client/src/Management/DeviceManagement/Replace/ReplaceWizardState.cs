/*
 * Shared state the replace wizard pages read and write: chosen old and new devices, camera view
 * pairs, the cloned replaced device and the replace outcome.
 */
using Client.Management.DeviceManagement.List.DeviceList;

namespace Client.Management.DeviceManagement.Replace;

internal class ReplaceWizardState
{
    public ReplaceWizardState()
    {
    }

    public DeviceViewModel OldDevice { get; set; }
    public DeviceViewModel NewDevice { get; set; }
    public DeviceViewModel ReplacedDevice { get; set; }
    public List<ReplaceCameraViewSelectionInfo> SelectedCameraViews { get; set; }
    public ReplaceDeviceResult Result { get; set; }
}
