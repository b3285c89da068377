/*
 * Backs the dialog where the user picks how a camera is mounted: ceiling, wall or desk. On OK it
 * passes the selection and the device to ITiltOrientationService inside a progress window. It then
 * maps the returned status to a message box and a false result, or returns true when no error flag
 * is set.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common.Telemetering;
using Client.Properties;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;
using WindowsClientApi.Video.CameraInstallation;

namespace Client.Configuration.Discovery.Private.AddDevices;

internal class SetOrientationDialogViewModel : DialogViewModelBase, ISetOrientationDialogViewModel
{
    private readonly ITiltOrientationService tiltOrientationService;
    private readonly IProgressService progressService;
    private readonly IViewService viewService;
    private readonly IDiscoveredDeviceViewModel selectedDevice;

    public SetOrientationDialogViewModel(ITiltOrientationService tiltOrientationService,
        IProgressService progressService,
        IViewService viewService,
        IDiscoveredDeviceViewModel selectedDevice)
    {
        // Only selectedDevice is checked; the three services are stored as given.
        Parameter.RequiresNotNull(selectedDevice);

        this.tiltOrientationService = tiltOrientationService;
        this.progressService = progressService;
        this.viewService = viewService;
        this.selectedDevice = selectedDevice;

        // Ceiling is the default choice when the dialog opens.
        IsCeilingSelected = true;
    }

    public bool IsCeilingSelected
    {
        get => Get<bool>();
        set => Set(value);
    }
    public bool IsWallSelected
    {
        get => Get<bool>();
        set => Set(value);
    }
    public bool IsDeskSelected
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>
    /// Resolves the three flags by priority: Ceiling beats Wall, and Wall beats Desk. Desk is
    /// returned when neither of the first two is set, even if IsDeskSelected is false. For example,
    /// Ceiling and Wall both true gives Ceiling.
    /// </summary>
    private TiltOrientationType TiltOrientation
    {
        get
        {
            if (IsCeilingSelected)
                return TiltOrientationType.Ceiling;
            if(IsWallSelected)
                return TiltOrientationType.Wall;
            return TiltOrientationType.Desk;
        }
    }

    protected override async Task<bool> OnOkAsync()
    {
        // Null-conditional access keeps logging from throwing when Device is null.
        Log.Info("Started setting tilt orientation for {0}", selectedDevice?.Device?.DeviceConnection);

        var result = await progressService.ShowProgressWithTelemetryAsync(this, async (model, ct) =>
        {
            model.Title = Resources.SetOrientationDialog_Title;
            model.Message = Resources.Camera_SetTiltOrientation;
            model.AddErrorMessage<Exception>(Resources.Camera_SetTiltOrientation_Failed);

            // TiltOrientation is read when the callback runs, so it reflects the selection at that
            // moment.
            return await tiltOrientationService.SetTiltOrientationAsync(selectedDevice, TiltOrientation, ct);

        }, UserInteractionTelemetryResources.SetTiltOrientation);

        // A null status returns false with no message box and skips the finishing log line.
        if (result == null)
        {
            return false;
        }

        Log.Info("Finished setting tilt orientation for {0}", selectedDevice?.Device?.DeviceConnection);

        // Invalid credentials are checked first, so they get their own message even when other
        // flags are also set.
        if (result.HasInvalidCredentials)
        {
            viewService.ShowMessageBoxWithTelemetry(this, Regex.Unescape(Resources.CredentialsDialog_InvalidCredentials), Resources.SetOrientationDialog_Title,
                MessageBoxButton.OK, MessageBoxImage.Information, UserInteractionTelemetryResources.FailedToSetCameraTiltOrientation);
            return false;
        }

        // A communication error and an orientation that was not applied share one message.
        if (result.IsCommunicationError || result.IsTiltOrientationNotSet)
        {
            viewService.ShowMessageBoxWithTelemetry(this, Resources.SetOrientationDialog_FailedToSetTiltOrientation, Resources.SetOrientationDialog_Title,
                MessageBoxButton.OK, MessageBoxImage.Information, UserInteractionTelemetryResources.FailedToSetCameraTiltOrientation);
            return false;
        }

        return true;
    }
}
