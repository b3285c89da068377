/*
 * Wizard page that formats the disks of every Telvonex recorder being added, starting the
 * encryption call for all recorders at once and showing their combined progress. It runs only when
 * the encryption page asked for formatting and at least one recorder is present. Recorders whose
 * call fails are added to the wizard result as not configured, and AppendToWizardData then drops
 * them from the device list. The page marks itself skipped once it has finished.
 */
using System.Runtime.CompilerServices;
using Telvonex.Core.Logging;
using CA.Core.Remoting;
using Client.Common.Telemetering;
using Client.Common.UI.Wizard;
using Client.Properties;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.TelvonexRecorderDiskFormatting;

internal class TelvonexRecorderDiskFormattingViewModel : WizardPageViewModelBase<WizardState>, ITelvonexRecorderDiskFormattingViewModel
{
    private readonly ITelvonexRecorderFacade telvonexRecorderFacade;
    /// <summary>
    /// Device identifiers of recorders whose formatting failed; AppendToWizardData filters these
    /// out of the wizard's devices.
    /// </summary>
    private readonly IList<Guid> failedDevices = new List<Guid>();

    /// <summary>
    /// Token source passed to all format calls of one run; replaced at the start of each run and
    /// disposed when the page hands its data on.
    /// </summary>
    private CancellationTokenSource? cts;

    public TelvonexRecorderDiskFormattingViewModel(ITelvonexRecorderFacade telvonexRecorderFacade)
    {
        this.telvonexRecorderFacade = telvonexRecorderFacade;
    }

    public override string Title => Resources.TelvonexRecorderDiskFormattingView_Title;

    public override string TelemetryName => UserInteractionTelemetryResources.FormattingDisk;

    public override bool CanCancelWizard => true;

    public override bool CanNavigateToPrevious => false;

    public override bool CanNavigateToNext => false;

    public int DiskFormattingProgress
    {
        get => Get<int>();
        set => Set(value);
    }

    public override async Task ApplyWizardDataToPageAsync(WizardState wizardState, WizardDirection direction)
    {
        if (!wizardState.RecordersShouldBeFormatted || wizardState.Devices.All(device => device.Device.ProductType != ProductType.TelvonexRecorder))
        {
            IsSkipped = true;
            return;
        }

        cts?.Dispose();
        cts = new CancellationTokenSource();

        var deviceRecorders = GetTelvonexRecordersToInstall(wizardState);
        // One progress slot per recorder, in the same order as deviceRecorders, so each callback
        // writes only its own index.
        IList<int> progresses = deviceRecorders.Select(_ => 0).ToArray();

        Log.Debug(FormattableStringFactory.Create("Starting formatting of {0} Telvonex recorders being added.", deviceRecorders.Count));

        var devicesAndFormatTasks = deviceRecorders
            .Select((recorderDevice, index) => new
            {
                recorderDevice,
                formatTask = CreateFormatProgressUpdateTaskAsync(recorderDevice, progress =>
                {
                    progresses[index] = progress;
                    UpdateProgress(progresses);
                }, cts.Token)
            })
            .ToList();

        // Task.WhenAll rethrows only one exception, so its failure is ignored here and each task
        // is awaited again below to find every failed recorder.
        try
        {
            await Task.WhenAll(devicesAndFormatTasks.Select(item => item.formatTask));
        }
        catch (Exception error) when (error.IsNotFatal())
        {
            // failures are handled per device below
        }

        foreach (var devicesAndFormatTask in devicesAndFormatTasks)
        {
            try
            {
                await devicesAndFormatTask.formatTask;
            }
            catch (Exception exception) when (exception.IsNotFatal())
            {
                var recorderDevice = devicesAndFormatTask.recorderDevice;
                Log.Warn(FormattableStringFactory.Create("Failed to encrypt disk for {0}: {1}", recorderDevice, exception));
                wizardState.Result.CamerasNotConfigured.Add(GetFailedDeviceViewModel(recorderDevice, recorderDevice.Device.DeviceConnection));
                failedDevices.Add(recorderDevice.Device.DeviceIdentifier);
            }
        }

        Log.Debug(FormattableStringFactory.Create("Finished formatting of {0} Telvonex recorders being added. {1} failures occurred.", deviceRecorders.Count, failedDevices.Count));

        // Set after the work completes, as on the early return above.
        IsSkipped = true;
    }

    public override void AppendToWizardData(WizardState wizardState, WizardDirection direction)
    {
        // Keeps non-recorders and the recorders that formatted without error.
        wizardState.Devices = wizardState.Devices.Where(device => !failedDevices.Contains(device.Device.DeviceIdentifier)).ToList();

        cts?.Dispose();
        cts = null;
    }

    private void UpdateProgress(ICollection<int> progresses)
    {
        // Integer average of all slots, e.g. 100, 50 and 0 give 150 / 3 = 50; Count is at least 1
        // because the page only runs with a recorder present.
        DiskFormattingProgress = progresses.Sum() / progresses.Count;
    }

    private static FailedDeviceViewModel GetFailedDeviceViewModel(IDiscoveredDeviceViewModel device, DeviceConnection deviceConnection)
    {
        return new FailedDeviceViewModel(device.DisplayName,
            deviceConnection.MainAddress,
            device.MacAddress,
            device.Model,
            DeviceOperationResult.DeviceFailure,
            new InstallationErrorCodes(encryptingDisk: true));
    }

    private static IReadOnlyList<IDiscoveredDeviceViewModel> GetTelvonexRecordersToInstall(WizardState wizardState)
    {
        return wizardState.Devices.Where(device => device.Device.ProductType == ProductType.TelvonexRecorder).ToList();
    }

    private Task CreateFormatProgressUpdateTaskAsync(IDiscoveredDeviceViewModel discoveredDeviceViewModel, Action<int> progressUpdate, CancellationToken ct)
    {
        return telvonexRecorderFacade.EncryptRecorderDiskAsync(
                discoveredDeviceViewModel.Device.ServerId,
                discoveredDeviceViewModel.MacAddress,
                discoveredDeviceViewModel.TelvonexRecorderEncryptionPassword,
                new RemoteResultsUI<int>(progressUpdate),
                ct)
            .Catch()
            .Exception<Exception>(exception =>
            {
                // A failed device reports 100 so the averaged progress can still reach 100, then
                // the exception is rethrown for the per-device handling.
                progressUpdate(100);
                throw exception;
            });
    }
}
