/*
 * Immutable pair of old and new camera ids, one per mapping row, written into the wizard state
 * when the camera-view page ends.
 */
using Telvonex.UI.Mvvm;
using WindowsClientApi.Common;

namespace Client.Management.DeviceManagement.Replace
{
  public class ReplaceCameraViewSelectionInfo
  {
    public ReplaceCameraViewSelectionInfo(IdDto oldCameraId, IdDto newCameraId)
    {
      this.OldCamera = oldCameraId;
      this.NewCamera = newCameraId;
    }
    public IdDto OldCamera { get; }

    public IdDto NewCamera { get; }
  }
}
