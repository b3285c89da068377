/*
 * Drives a motion-settings panel through two commands: one collects a configuration page for each
 * compatible camera and opens the motion detection dialog, and the other upgrades motion detection
 * on the upgradeable cameras. The upgrade runs in a fixed order: find cameras missing from
 * devices, ask for confirmation, upgrade behind a progress dialog, then report. Failures come back
 * as a ResultOption that carries either a list of failed camera names or nothing. The upgrade
 * button shows only when a development flag and IsMotionDetectionUpgradeable are both true.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common.Cameras.Data;
using Client.Common.Telemetering;
using Client.Configuration.Cameras.MotionDetection;
using Client.Configuration.Cameras.Record.Data;
using Client.Configuration.Rules.Controls.StreamProfile;
using Client.Properties;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Streaming.MediaStreaming;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.CameraInstallation;
using WindowsClientApi.Video.MotionDetection;
using CanBeNull = JetBrains.Annotations.CanBeNullAttribute;
using Resources = Client.Properties.Resources;

namespace Client.Configuration.Rules.Controls.MotionSettings;

/// <summary>
/// This class can get very complex because motion detection has many different versions and also both the device
/// and client has to support multiple versions.
/// </summary>
public class MotionSettingsViewModel : ViewModelBase
{
    /// <summary>
    /// Collaborators come from the constructor: the view service shows message boxes, the progress
    /// service hosts the upgrade, and the facades fetch configuration pages, find cameras missing
    /// from devices and run the upgrade.
    /// </summary>
    private readonly IViewService viewService;
    private readonly IMotionDetectionVersionChecker motionDetectionVersionChecker;
    private readonly IMotionDetectionConfigurationFacade motionDetectionConfigurationFacade;
    private readonly IProgressService progressService;
    private readonly IAnalyticscgFacade analyticscgFacade;
    private readonly IMotionDetectionConfigurationPageFacade motionDetectionConfigurationPageFacade;

    public MotionSettingsViewModel(
        StreamProfileViewModel streamProfileViewModel,
        IViewService viewService,
        IMotionDetectionVersionChecker motionDetectionVersionChecker,
        IMotionDetectionConfigurationFacade motionDetectionConfigurationFacade,
        IProgressService progressService,
        IAnalyticscgFacade analyticscgFacade,
        IMotionDetectionConfigurationPageFacade motionDetectionConfigurationPageFacade)
    {
        StreamProfileViewModel = streamProfileViewModel;
        this.viewService = viewService;
        this.motionDetectionVersionChecker = motionDetectionVersionChecker;
        this.motionDetectionConfigurationFacade = motionDetectionConfigurationFacade;
        this.progressService = progressService;
        this.analyticscgFacade = analyticscgFacade;
        this.motionDetectionConfigurationPageFacade = motionDetectionConfigurationPageFacade;
        // Each command wraps one of the async handlers below, so a single click runs that
        // handler's whole sequence of prompts, fetches and dialogs.
        EditMotionSettingsCommand = new RelayCommandAsync(EditMotionSettingsAsync);
        UpgradeMotionDetectionCommand = new RelayCommandAsync(UpgradeMotionDetectionCommandAsync);
    }

    public StreamProfileViewModel StreamProfileViewModel { get; }

    public ICommand EditMotionSettingsCommand { get; }

    public ICommand UpgradeMotionDetectionCommand { get; }

    public CameraRecordModel? SelectedCamera
    {
        get => Get<CameraRecordModel>();
        set => Set(value);
    }

    public IMotionDetectionConfigurationPageDto? MotionDetectionConfigurationPage
    {
        get => Get<IMotionDetectionConfigurationPageDto>();
        set => Set(value);
    }

    /// <summary>
    /// The upgrade command dereferences this list directly, so it must be set before that command
    /// runs.
    /// </summary>
    public IReadOnlyList<CameraRecordModel>? UpgradeableCameraModels
    {
        get => Get<IReadOnlyList<CameraRecordModel>>();
        set => Set(value);
    }

    /// <summary>
    /// The edit command walks these cameras, and it does nothing while this list is null.
    /// </summary>
    public IReadOnlyList<CameraRecordModel>? MotionDetectionCompatibleCameras
    {
        get => Get<IReadOnlyList<CameraRecordModel>>();
        set => Set(value);
    }

    /// <summary>
    /// This value is computed, not stored, and its change is announced only from the
    /// IsMotionDetectionUpgradeable setter.
    /// </summary>
    public Visibility UpgradeButtonVisibility =>
        IsMotionDetectionUpgradeEnabled && IsMotionDetectionUpgradeable
            ? Visibility.Visible
            : Visibility.Collapsed;

    /// <summary>
    /// The flag is read on every get, and this class never announces a change to it. A flag change
    /// therefore shows only after IsMotionDetectionUpgradeable changes.
    /// </summary>
    public bool IsMotionDetectionUpgradeEnabled => CA.Core.FeatureToggling.DevelopmentFeatures.EnableMotionDetectionUpgrade;

    public bool IsMotionDetectionUpgradeable
    {
        get => Get<bool>();
        set
        {
            // The old value is compared with the new one so that UpgradeButtonVisibility is
            // announced only on a real change, for example false to true, but not true to true.
            var current = Get<bool>();
            Set(value);
            if (current != value)
            {
                OnPropertyChanged(nameof(UpgradeButtonVisibility));
            }
        }
    }

    public bool IsMultiConfigWithVmd
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool ShowMotionSettings
    {
        get => Get<bool>();
        set => Set(value);
    }

    private async Task EditMotionSettingsAsync()
    {
        Log.Info("ControlEvent - setup clicked");
        if (MotionDetectionCompatibleCameras == null)
        {
            return;
        }

        var cameraAndMotionConfigurationPages =
            new List<(CameraModel cameraModel, IMotionDetectionConfigurationPageDto configurationPage)>();

        // With no selected profile, or no quality for it, the nullable result falls back to the
        // default QualityLevel.
        QualityLevel qualityLevel = RecordingMethodHelper.TryGetSelectedRecordingQuality(StreamProfileViewModel.SelectedProfile).GetValueOrDefault();
        // The owner window is resolved once, before the loop, and is used later for the dialog.
        var owner = new WindowWrapper(View.FindOwner());
        foreach (CameraRecordModel camera in MotionDetectionCompatibleCameras)
        {
            // Each disabled camera triggers its own confirmation. Answering No to any of them
            // abandons the whole edit, so no dialog opens, even for cameras already collected.
            if (!camera.Camera.IsEnabled)
            {
                MessageBoxResult isReduceRecordingsConfirmed = viewService.ShowMessageBoxWithTelemetry(
                    this,
                    Resources.EditConfigurationForDisabledCamera,
                    Resources.RecordingMethodViewModel_Title,
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Question,
                    UserInteractionTelemetryResources.EditDisabledCamera);

                if (isReduceRecordingsConfirmed == MessageBoxResult.No)
                {
                    Log.Info("Edit motion detection - the camera is disabled and the user decided not to edit");
                    return;
                }

                Log.Info(
                    "Edit motion detection - the camera is disabled but the user decided to edit anyway");
            }

            // Cameras without an Id are skipped without notice, so the dialog can receive fewer
            // entries than MotionDetectionCompatibleCameras holds.
            if (camera.Camera.Id is {} cameraId)
            {
                IMotionDetectionConfigurationPageDto configurationPage =
                    await motionDetectionConfigurationPageFacade.GetOrDefaultAsync(
                        (ServerIdDto)camera.ServerId,
                        cameraId);

                cameraAndMotionConfigurationPages.Add(new(camera.Camera, configurationPage));
            }
        }

        // This call runs after the loop, so every page has been fetched before the dialog opens.
        await motionDetectionVersionChecker.OpenMotionDetectionConfigurationDialogAsync(owner,
            cameraAndMotionConfigurationPages,
            qualityLevel);
    }

    private async Task UpgradeMotionDetectionCommandAsync()
    {
        // The list is built once, so the same entries feed both the missing-camera query and the
        // upgrade.
        IReadOnlyList<(CameraIdDto cameraIdDto, string cameraName)> upgradeableCameraIdDtosWithName =
            UpgradeableCameraModels!.ToCameraIdDtosWithName().ToList();

        // The answer lists cameras missing from devices. It changes the warning text and is
        // appended to the upgrade list.
        IReadOnlyList<(CameraIdDto cameraIdDto, string cameraName)> missingCameraIds = (await motionDetectionConfigurationFacade
                .GetCameraIdsMissingFromDevicesAsync(upgradeableCameraIdDtosWithName
                    .Select(x => x.cameraIdDto).ToList()))
            .Select(t => (t.cameraIdDto, t.cameraName))
            .ToList();

        // Declining the warning stops here, before any upgrade starts.
        if (!TryProceedShowingWarningMessageBox(missingCameraIds))
        {
            return;
        }

        ResultOption result =
            await UpgradeAndShowProgressAsync(upgradeableCameraIdDtosWithName, missingCameraIds);

        ShowUpgradeResultMessageBox(result);
    }

    private void ShowUpgradeResultMessageBox(ResultOption result)
    {
        // A message means some cameras failed and is shown as a warning. No message shows the
        // all-upgraded notice, and that includes the case where the upgrade list was empty.
        result.Match(
            errorMessage => viewService.ShowMessageBox(errorMessage,
                Resources.RecordingSettingsControlViewModel_UpgradeMotionDetectionWarning_Title,
                MessageBoxButton.OK,
                MessageBoxImage.Warning),
            () => viewService.ShowMessageBox(
                Resources.RecordingSettingsControlViewModel_UpgradingMotionDetection_AllSelectedCamerasSuccessfullyUpgraded,
                Resources.RecordingSettingsControlViewModel_UpgradeMotionDetectionWarning_Title,
                MessageBoxButton.OK,
                MessageBoxImage.Information));
    }

    private async Task<ResultOption> UpgradeAndShowProgressAsync([NotNull] IReadOnlyList<(CameraIdDto cameraIdDto, string cameraName)> upgradeableCameraIdDtos,
        [NotNull] IReadOnlyList<(CameraIdDto cameraIdDto, string cameraName)> missingCameraIds)
    {
        // The upgrade list holds the upgradeable cameras followed by the missing ones. Concat does
        // not remove an id that appears in both lists.
        IReadOnlyList<(CameraIdDto cameraIdDto, string cameraName)> cameraIdsToUpgrade = upgradeableCameraIdDtos
            .Concat(missingCameraIds)
            .ToList();

        // The progress service supplies the model, whose title and message are set before the
        // upgrade, and the cancellation token that is passed on to the facade.
        return await progressService
            .ShowProgressAsync<ResultOption>(this,
                async (model, ct) =>
                {
                    model.Title = Resources.RecordingSettingsControlViewModel_UpgradingMotionDetection_Title;

                    model.Message =
                        Resources.RecordingSettingsControlViewModel_UpgradingMotionDetection_Description;

                    return await UpgradeMotionDetectionWithErrorResultAsync(cameraIdsToUpgrade, ct);
                })
            .ConfigureAwait(false);
    }

    private bool TryProceedShowingWarningMessageBox([NotNull] IReadOnlyList<(CameraIdDto cameraIdDto, string cameraName)> missingCameraIds)
    {
        // We don't need to warn the user if it is missing from all devices..
        bool isMissingFromAllDevices = missingCameraIds.Count == 0;

        var stringBuilder = new StringBuilder();

        // When the missing list is not empty, the partial-selection paragraph and a blank line go
        // ahead of the general warning. An empty list shows the general warning alone.
        if (!isMissingFromAllDevices)
        {
            stringBuilder.AppendLine(
                Resources.RecordingSettingsControlViewModel_UpgradeMotionDetectionPartiallySelectedWarning_Description);
            stringBuilder.AppendLine();
        }

        stringBuilder.AppendLine(Resources.RecordingSettingsControlViewModel_UpgradeMotionDetectionWarning_Description);

        var result = viewService.ShowMessageBox(
            stringBuilder.ToString(),
            Resources.RecordingSettingsControlViewModel_UpgradeMotionDetectionWarning_Title,
            MessageBoxButton.YesNo, MessageBoxImage.Question);

        // Any answer other than Yes returns false, and the upgrade is cancelled.
        return result == MessageBoxResult.Yes;
    }

    private async Task<ResultOption> UpgradeMotionDetectionWithErrorResultAsync([NotNull] IReadOnlyList<(CameraIdDto cameraIdDto, string cameraName)> selectedUpgradableCameraIds, CancellationToken ct)
    {
        // An empty selection counts as success, and the facade is never called.
        if (!selectedUpgradableCameraIds.Any())
        {
            return ResultOption.None();
        }

        // Only ids whose result flag is false are kept. For three cameras with results true,
        // false, true, one id is left and a failure message is built.
        List<CameraIdDto> failedCamerasIds = (await UpgradeMotionDetectionAsync(selectedUpgradableCameraIds, ct))
            .Where(x => !x.result)
            .Select(x => x.cameraIdDto)
            .ToList();

        if (failedCamerasIds.Count == 0)
        {
            return ResultOption.None();
        }

        return ResultOption.Some(CreateFailedCamerasMessage(selectedUpgradableCameraIds, failedCamerasIds));
    }

    private async Task<IReadOnlyList<(CameraIdDto cameraIdDto, bool result)>> UpgradeMotionDetectionAsync(
        IReadOnlyList<(CameraIdDto cameraIdDto, string cameraName)> selectedUpgradableCameraIds, CancellationToken ct)
    {
        IReadOnlyList<CameraIdDto> selectedUpgradableDeviceCameraIdDtos = selectedUpgradableCameraIds
            .Select(x => x.cameraIdDto)
            .ToList();

        // A single facade call upgrades the whole batch and returns pairs of camera id and success
        // flag.
        return await analyticscgFacade.UpgradeAsync(selectedUpgradableDeviceCameraIdDtos, ct);
    }

    [return: NotNull]
    private static string CreateFailedCamerasMessage([NotNull] IReadOnlyList<(CameraIdDto cameraIdDto, string cameraName)> selectedUpgradableCameraIds,
        [NotNull] IReadOnlyList<CameraIdDto> failedCamerasIds)
    {
        // Each failed id is matched by CameraId to its first selected entry to get the name, and
        // First throws if no entry matches. Failed cameras A and B produce the heading, then a
        // line break and "• A", then a line break and "• B".
        return failedCamerasIds
            .Select(x => selectedUpgradableCameraIds.First(y => y.cameraIdDto.CameraId == x.CameraId))
            .Aggregate(
                new StringBuilder(
                    Resources.RecordingSettingsControlViewModel_UpgradingMotionDetection_FollowingCamerasCouldNotBeUpgraded),
                (builder, model) =>
                {
                    builder.AppendLine();
                    builder.Append("• ");
                    return builder.Append(model.cameraName);
                },
                builder => builder.ToString());
    }

    /// <summary>
    /// A null error means success and a non-null error carries the failure text. Match runs exactly
    /// one of its two callbacks, depending on which case holds.
    /// </summary>
    private readonly struct ResultOption
    {
        [CanBeNull]
        private readonly string? error;

        private ResultOption([CanBeNull] string? error)
        {
            this.error = error;
        }

        private bool HasError => error != null;

        public static ResultOption Some([NotNull] string error) => new(error);

        public static ResultOption None() => new(null);

        public void Match([NotNull] Action<string> errors, [NotNull] Action succeeded)
        {
            if (HasError)
            {
                errors(error!);
            }
            else
            {
                succeeded();
            }
        }
    }
}
