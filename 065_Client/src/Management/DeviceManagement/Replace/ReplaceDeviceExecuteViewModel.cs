/*
 * Performs the actual device replacement as a wizard step that is marked skipped.
 * ApplyWizardDataToPageAsync reads the result of earlier pages from the shared state. Only when
 * that result is Success does it send the old device's server id and the chosen old-to-new camera
 * pairs to the replace facade. It then drops cached poster frames of the old device's cameras. A
 * non-fatal failure turns the result into Exception, and AppendToWizardData writes the result back
 * into the state for later pages.
 */
using System.Linq;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Client.Common;
using Client.Common.Cache.Cameras;
using Client.Common.Cameras.Data;
using Client.Common.Snapshots;
using Client.Common.UI.Wizard;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Properties;
using WindowsClientApi.DeviceHandling.RestorePoint;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Management.DeviceManagement.Replace;

internal class ReplaceDeviceExecuteViewModel : WizardPageViewModelBase<ReplaceWizardState>, IReplaceDeviceExecuteViewModel
{
    private readonly IReplaceDeviceFacade replaceDeviceFacade;
    private readonly ICameraCacheService cameraCacheService;
    private readonly IPosterFrameService posterFrameService;

    /// <summary>
    /// Holds the outcome between ApplyWizardDataToPageAsync and AppendToWizardData.
    /// </summary>
    private ReplaceDeviceResult result;

    public ReplaceDeviceExecuteViewModel(
        IReplaceDeviceFacade replaceDeviceFacade,
        ICameraCacheService cameraCacheService,
        IPosterFrameService posterFrameService
        )
    {
        this.replaceDeviceFacade = replaceDeviceFacade;
        this.cameraCacheService = cameraCacheService;
        this.posterFrameService = posterFrameService;
    }

    public override string Title => Resources.Device_Replace_Title;
    public override string TelemetryName { get; }
    /// <summary>
    /// All three are false: the user cannot go back, go forward or cancel from this page.
    /// </summary>
    public override bool CanNavigateToNext => false;
    public override bool CanNavigateToPrevious => false;
    public override bool CanCancelWizard => false;

    public override async Task ApplyWizardDataToPageAsync(ReplaceWizardState wizardState, WizardDirection direction)
    {
        result = wizardState.Result;
        // ReplacedDevice gets a clone of the old device before any check, so it is set even when
        // the replacement is skipped or fails.
        DeviceViewModel oldDevice = wizardState.OldDevice.Clone();
        wizardState.ReplacedDevice = oldDevice;

        // Any earlier failure skips the facade call entirely and keeps that result.
        if (result != ReplaceDeviceResult.Success)
        {
            IsSkipped = true;
            return;
        }

        List<ReplaceCameraViewSelectionInfo> selectedCameraViews = wizardState.SelectedCameraViews;

        try
        {
            await replaceDeviceFacade.ReplaceDeviceAsync(
                new ServerIdDto(oldDevice.ServerId),
                ToReplaceCameraViewSelectionInfoDtos(selectedCameraViews));

            wizardState.ReplacedDevice = oldDevice;
            // The lookup uses the old device's id and server, and those cameras' poster frames are
            // removed from the cache only after a successful replace.
            IReadOnlyList<CameraModel> cameras = cameraCacheService.FindCamerasForDevice(
                new DeviceId(oldDevice.Device.Id, new ServerId(oldDevice.ServerId)));
            posterFrameService.RemoveFromCache(cameras);
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            result = ReplaceDeviceResult.Exception;
            Log.Warn($"Failed to replace devices: {ex}");
        }

        // Marked skipped after running, as in the early return.
        IsSkipped = true;
    }


    public override void AppendToWizardData(ReplaceWizardState wizardState, WizardDirection direction)
    {
        // Copies back the result, which may have become Exception above, so later pages see the
        // real outcome.
        wizardState.Result = result;
    }

    /// <summary>
    /// Maps each pair in order; an empty list gives an empty read-only list.
    /// </summary>
    private static IReadOnlyList<ReplaceCameraViewSelectionInfoDto> ToReplaceCameraViewSelectionInfoDtos(List<ReplaceCameraViewSelectionInfo> replaceCameraViewsSelectionInfo)
    {
        List<ReplaceCameraViewSelectionInfoDto> replaceCameraViewSelectionInfoDtos = new();
        foreach (ReplaceCameraViewSelectionInfo replaceCameraViewSelectionInfo in replaceCameraViewsSelectionInfo)
        {
            replaceCameraViewSelectionInfoDtos.Add(new ReplaceCameraViewSelectionInfoDto
            {
                OldCameraId = replaceCameraViewSelectionInfo.OldCamera,
                NewCameraId = replaceCameraViewSelectionInfo.NewCamera
            });
        }

        return replaceCameraViewSelectionInfoDtos.ToReadOnly();
    }
}
