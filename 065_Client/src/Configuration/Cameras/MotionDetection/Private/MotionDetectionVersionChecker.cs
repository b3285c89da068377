/*
 * Picks and opens the motion detection configuration UI for the given cameras. The pages are split
 * into web-based AOA settings and cameras that use VMD. When there are AOA pages, one AOA web
 * dialog gets all of them. Otherwise a single VMD camera gets its current and highest supported
 * VMD version, the user may be offered an upgrade, and the legacy VMD1 dialog or the ACAP dialog
 * (VMD2/VMD4) is opened. The ACAP path first picks a non-MJPEG stream quality from the camera's
 * media profiles, using the static fallback table, and reads the VMD configuration before the
 * dialog is shown.
 */
using WindowsClientApi.Video.MotionDetection;
using System;
using System.Collections.Generic;
using CA.Core.Properties;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common;
using Client.Common.AoaSettings;
using Client.Common.Cameras.Data;
using Client.Common.Telemetering;
using Client.Configuration.Cameras.MediaProfiles;
using Client.Configuration.Cameras.MotionDetection.AcapVmd;
using Client.Configuration.Cameras.MotionDetection.LegacyVmd;
using Client.Properties;
using WindowsClientApi;
using WindowsClientApi.Common;
using WindowsClientApi.Streaming.MediaStreaming;
using WindowsClientApi.Video.MotionDetection;
using WindowsClientApi.Video.MotionDetection.LegacyVmd;
using QualityLevel = WindowsClientApi.Streaming.MediaStreaming.QualityLevel;
using VideoMotionDetectionVersionDto = WindowsClientApi.Video.MotionDetection.MotionDetectionVersionDto;

namespace Client.Configuration.Cameras.MotionDetection.Private
{
    /// <summary>
    /// Select VMD version to use for a camera
    /// </summary>
    internal class MotionDetectionVersionChecker : IMotionDetectionVersionChecker
    {
        private readonly IViewService viewService;
        private readonly IVmdInstallationService vmdInstallationService;
        private readonly IVmd1Service vmd1Service;
        private readonly IVmdConfigurationService vmdConfigurationService;
        private readonly Func<IVmdConfigurationDialogViewModel> vmdConfigDialogViewModelProvider;
        private readonly IVmd1ConfigurationDialogLauncher vmd1ConfigDialog;
        private readonly IMediaProfileService mediaProfileService;
        private readonly IProgressService progressService;
        private readonly AoaSettingsWebViewModelFactoryHandler aoaSettingsViewModelFactory;

        /// <summary>
        /// Fallback order for each starting quality level: the level itself, then only lower ones.
        /// For example, Medium tries Medium and then Low, and never High.
        /// </summary>
        private static readonly IDictionary<QualityLevel, IList<QualityLevel>> QualityLevelPriorities = new Dictionary<QualityLevel, IList<QualityLevel>>()
        {
            {
                QualityLevel.Unknown,
                new List<QualityLevel>()
                {
                    QualityLevel.High,
                    QualityLevel.Medium,
                    QualityLevel.Low
                }
            },
            {
                QualityLevel.High,
                new List<QualityLevel>
                {
                    QualityLevel.High,
                    QualityLevel.Medium,
                    QualityLevel.Low
                }
            },
            {
                QualityLevel.Medium,
                new List<QualityLevel>
                {
                    QualityLevel.Medium,
                    QualityLevel.Low
                }
            },
            {
                QualityLevel.Low,
                new List<QualityLevel>
                {
                    QualityLevel.Low
                }
            },
        };

        /// <summary>
        /// Keeps the injected services. The view model provider is a factory, so each ACAP dialog
        /// gets a new view model.
        /// </summary>
        public MotionDetectionVersionChecker(
            IViewService viewService,
            IVmdInstallationService vmdInstallationService,
            IVmd1Service vmd1Service,
            IVmdConfigurationService vmdConfigurationService,
            Func<IVmdConfigurationDialogViewModel> vmdConfigDialogViewModelProvider,
            IVmd1ConfigurationDialogLauncher vmd1ConfigDialog,
            IMediaProfileService mediaProfileService,
            IProgressService progressService,
            AoaSettingsWebViewModelFactoryHandler aoaSettingsViewModelFactory)
        {
            this.viewService = viewService;
            this.vmdInstallationService = vmdInstallationService;
            this.vmd1Service = vmd1Service;
            this.vmdConfigurationService = vmdConfigurationService;
            this.vmdConfigDialogViewModelProvider = vmdConfigDialogViewModelProvider;
            this.vmd1ConfigDialog = vmd1ConfigDialog;
            this.mediaProfileService = mediaProfileService;
            this.progressService = progressService;
            this.aoaSettingsViewModelFactory = aoaSettingsViewModelFactory;
        }

        /// <summary>
        /// Passes default(QualityLevel), the enum's zero value, as the preferred quality.
        /// </summary>
        public Task<bool> OpenMotionDetectionConfigurationDialogAsync(
            IWindowWrapper owner,
            IReadOnlyList<(CameraModel, IMotionDetectionConfigurationPageDto)> cameraAndMotionConfigurationPages,
            CancellationToken ct)
        {
            return OpenMotionDetectionConfigurationDialogAsync(owner, cameraAndMotionConfigurationPages, default(QualityLevel), ct);
        }

        /// <summary>
        /// Returns false only for a null or empty list, or when an AOA page cannot be turned into
        /// dialog parameters. In every other case it returns true, even when no dialog was opened.
        /// </summary>
        public async Task<bool> OpenMotionDetectionConfigurationDialogAsync(
            IWindowWrapper owner,
            IReadOnlyList<(CameraModel, IMotionDetectionConfigurationPageDto)> cameraAndMotionConfigurationPages,
            QualityLevel qualityLevel,
            CancellationToken ct)
        {
            var aoaSettingsWebParameters = new List<AoaSettingsWebParameters>();
            var cameras = new List<CameraModel>();

            if (cameraAndMotionConfigurationPages == null || cameraAndMotionConfigurationPages.Count == 0)
            {
                return false;
            }

            foreach (var cameraAndMotionConfigurationPage in cameraAndMotionConfigurationPages)
            {
                var camera = cameraAndMotionConfigurationPage.Item1;
                var cameraMotionDetectionConfiguration = cameraAndMotionConfigurationPage.Item2;

                // Null pages and pages marked as not supported are skipped without a message.
                if (cameraMotionDetectionConfiguration == null || cameraMotionDetectionConfiguration is NotSupportedMotionConfigurationPageDto)
                {
                    continue;
                }

                // External pages become AOA web dialog parameters. The sub path is used as a
                // relative Uri, so a malformed value throws here.
                if (cameraMotionDetectionConfiguration is ExternalMotionDetectionConfigurationPageDto externalMotionDetectionConfiguration)
                {
                    try
                    {
                        var urlSubPath = externalMotionDetectionConfiguration.UrlSubPath;
                        var dialogTitle = string.Format(CultureInfo.InvariantCulture, Resources.MotionSettingsDialog_Title, camera.Name);
                        var parameter = new AoaSettingsWebParameters(camera, new Uri(urlSubPath, UriKind.Relative), dialogTitle);
                        aoaSettingsWebParameters.Add(parameter);
                    }
                    catch (Exception exception)
                    {
                        Log.Warn("Failed to open AOA motion settings web dialog. Exception: {0}", exception);
                        // One failing page ends the whole call with false, so any parameters
                        // already collected are dropped and no dialog opens.
                        return false;
                    }
                    continue;
                }

                // Any other page type is taken as a VMD camera.
                cameras.Add(camera);     
            }

            // AOA pages come first. If there is at least one, the AOA dialog opens for all of them
            // and any VMD cameras in the same list are not handled.
            if (aoaSettingsWebParameters.Count > 0)
            {
                OpenAcapAoaConfigurationDialog(owner, aoaSettingsWebParameters);
                return true;
            }

            // The VMD flow runs only when exactly one VMD camera remains. With zero or several,
            // nothing opens and true is still returned.
            if (cameras.Count == 1)
            {
                var selectedCamera = cameras.First();
                await OpenVmdMotionDetectionConfigurationDialogAsync(owner, selectedCamera, qualityLevel);
                return true;
            }             
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Builds one AOA view model for all parameters and shows it as a dialog. A null dialog
        /// result counts as false.
        /// </summary>
        private bool OpenAcapAoaConfigurationDialog(IWindowWrapper ownerWindow, List<AoaSettingsWebParameters> parameters)
        {
            Log.Info("ControlEvent - Showing the configuration dialog for AOA scenario");

            var aoaSettingsWebViewModel = aoaSettingsViewModelFactory.Invoke(parameters);

            return viewService.ShowDialog<AoaSettingsWebDialog>(ownerWindow.Window, aoaSettingsWebViewModel) ?? false;
        }

        /// <summary>
        /// Reads the VMD versions, may offer an upgrade, then opens the dialog for the resulting
        /// version. Returns false when the camera has no id, the versions cannot be fetched, or no
        /// usable version is left.
        /// </summary>
        private async Task<bool> OpenVmdMotionDetectionConfigurationDialogAsync(IWindowWrapper owner, CameraModel selectedCamera, QualityLevel qualityLevel = default(QualityLevel))
        {
            var serverId = selectedCamera.ServerId;
            var cameraId = selectedCamera.Id;

            if (cameraId == null)
            {
                return false;
            }

            // A null result is logged as lost server communication or a camera missing from the
            // database.
            var vmdVersions = await vmdInstallationService.GetCurrentAndHighestSupportedVmdVersionOrDefaultAsync(owner.Window, cameraId.Value, serverId);
            if (vmdVersions == null)
            {
                Log.Warn("Lost communication with server or camera does not exists in database.");
                return false;
            }

            // Starts from the installed version. It changes only after a successful upgrade.
            var version = vmdVersions.ActiveVersion;

            // The prompt shows only when the active version is lower than the highest supported
            // one, because && stops at the comparison first. The comparison uses the enum's value
            // order.
            if (vmdVersions.ActiveVersion < vmdVersions.HighestSupportedVersion && ShouldUpgradePrompt(owner.Window, vmdVersions))
            {
                Log.Info("ControlEvent - Upgrading VMD to {0}", vmdVersions.HighestSupportedVersion);

                // If the user agrees but the install fails, the active version is kept and its
                // dialog is still shown.
                if (await vmdInstallationService.TryInstallHighestSupportedVmdAsync(owner.Window, selectedCamera, vmdVersions))
                {
                    version = vmdVersions.HighestSupportedVersion;
                }
            }

            // Reached with None when no VMD was installed and the user declined the upgrade or the
            // install failed.
            if (version == VideoMotionDetectionVersionDto.None)
            {
                Log.Debug("No compatible VMD version installed - exiting dialog");
                return false;
            }

            Log.Debug("Showing VMD dialog for VMD version {0} on {1}", version, selectedCamera);

            await ShowDialogForVmdVersionAsync(version, owner, selectedCamera, serverId, qualityLevel);
            return true;
        }

        /// <summary>
        /// Asks the user whether to install the highest supported VMD version. The wording depends
        /// on the active version: missing, VMD1, or VMD2/VMD4.
        /// </summary>
        private bool ShouldUpgradePrompt(Window owner, VmdVersionResultDto vmdVersions)
        {
            // Versions go into the texts in numeric form from Converter.ConvertToNumber, not as
            // enum names.
            var title = Resources.MotionSettings_Vmd_Question_Title.FormatUI(Converter.ConvertToNumber(vmdVersions.HighestSupportedVersion));

            string message;
            switch (vmdVersions.ActiveVersion)
            {
                case VideoMotionDetectionVersionDto.None:
                    message = Resources.MotionSettings_Vmd_Question_MissingVmd.FormatUI(Converter.ConvertToNumber(vmdVersions.HighestSupportedVersion));
                    break;
                case VideoMotionDetectionVersionDto.Vmd1:
                    message = Resources.MotionSettings_Vmd1_Question.FormatUI(Converter.ConvertToNumber(vmdVersions.HighestSupportedVersion), Converter.ConvertToNumber(vmdVersions.ActiveVersion));
                    break;
                case VideoMotionDetectionVersionDto.Vmd2:
                case VideoMotionDetectionVersionDto.Vmd4:
                    message = Resources.MotionSettings_Vmd_Question.FormatUI(Converter.ConvertToNumber(vmdVersions.HighestSupportedVersion), Converter.ConvertToNumber(vmdVersions.ActiveVersion));
                    break;
                // Any other active version, such as one higher than Vmd4, fails through the
                // asserter instead of prompting.
                default:
                    throw Asserter.FailException("Unknown enum type: {0}", vmdVersions.ActiveVersion);
            }

            var selectedOption = viewService.ShowMessageBoxWithTelemetry(owner, message, title, MessageBoxButton.YesNo, MessageBoxImage.Information, UserInteractionTelemetryResources.InstallVmdVersion);             
            Log.Info("ControlEvent - ShouldUpgradePrompt {0}", selectedOption);
            // Only an explicit Yes counts as consent. No, or closing the box, keeps the current
            // version.
            return selectedOption == MessageBoxResult.Yes;
        }

        /// <summary>
        /// Show configuration dialog in correct UI for the specific VMD version
        /// </summary>
        private async Task ShowDialogForVmdVersionAsync(VideoMotionDetectionVersionDto version, IWindowWrapper owner, CameraModel selectedCamera, ServerId serverId, QualityLevel qualityLevel)
        {
            // VMD1 uses the legacy dialog, while VMD2 and VMD4 share the ACAP dialog. Any other
            // value fails through the asserter, so callers must filter out None first.
            switch (version)
            {
                case VideoMotionDetectionVersionDto.Vmd1:
                    Log.Info("ControlEvent - Show the VMD 1 dialog");
                    await OpenVmd1ConfigurationDialogAsync(owner, selectedCamera, serverId);
                    break;
                case VideoMotionDetectionVersionDto.Vmd2:
                    Log.Info("ControlEvent - Showing the ACAP VMD dialog for VMD2");
                    await OpenAcapVmdConfigurationDialogAsync(owner, selectedCamera, serverId, qualityLevel);
                    break;
                case VideoMotionDetectionVersionDto.Vmd4:
                    Log.Info("ControlEvent - Showing the ACAP VMD dialog for VMD4");
                    await OpenAcapVmdConfigurationDialogAsync(owner, selectedCamera, serverId, qualityLevel);
                    break;
                default:
                    throw Asserter.FailException("Vmd version {0} is not supported!", version);
            }
        }

        /// <summary>
        /// Open ACAP motion detection (VMD) configuration dialog for selected camera
        /// </summary>
        private async Task OpenAcapVmdConfigurationDialogAsync(IWindowWrapper owner, CameraModel selectedCamera, ServerId serverId, QualityLevel preferredQualityLevel)
        {
            Log.Info("Select motion detection configuration - Show ACAP VMD UI.");

            // The view model is created before the quality check. If the method returns early, it
            // is just dropped.
            var vmdConfigDialogViewModel = vmdConfigDialogViewModelProvider();
            var qualityLevel = await GetQualityLevelToUseAsync(owner.Window, selectedCamera.Id, preferredQualityLevel, serverId);

            // Unknown means no non-MJPEG profile was found. The user has already been told in
            // GetQualityLevelToUseAsync, so this returns without a dialog.
            if (qualityLevel == QualityLevel.Unknown)
            {
                return;
            }

            // The camera id was checked as non-null earlier in this flow, which allows the
            // null-forgiving access. The server id is converted to a Guid to build the IdDto.
            var dto = await vmdConfigurationService.GetVmdConfigurationAsync(owner.Window, new IdDto((Guid)serverId, selectedCamera.Id!.Value));
            if (dto == null)
            {
                return;
            }

            // The quality level and the fetched area and VMD4 settings are copied onto the view
            // model before it is shown.
            vmdConfigDialogViewModel.VideoQualityLevel = qualityLevel;
            vmdConfigDialogViewModel.SelectedCamera = selectedCamera;
            vmdConfigDialogViewModel.VmdAreaConfiguration = dto.VmdAreaConfiguration;
            vmdConfigDialogViewModel.Vmd4SpecificConfiguration = dto.Vmd4SpecificConfiguration;

            // Checked after all the awaits because the owner window may have been unloaded in the
            // meantime. No dialog is attached to a window that is gone.
            if (!owner.IsLoaded)
            {
                return;
            }

            viewService.Show<AcapVmdConfigurationDialog>(owner.Window, vmdConfigDialogViewModel);
        }

        /// <summary>
        /// Reads the VMD1 configuration and hands it, with the camera and server, to the legacy
        /// dialog launcher. It stops quietly on a null result or an unloaded owner.
        /// </summary>
        private async Task OpenVmd1ConfigurationDialogAsync(IWindowWrapper owner, CameraModel selectedCamera, ServerId serverId)
        {
            Log.Info("Select motion detection configuration - Show default motion detection version.");

            var vmd1Dto = await vmd1Service.GetConfigurationAsync(owner.Window, selectedCamera.Id, serverId);

            if (vmd1Dto == null)
            {
                return;
            }

            if (!owner.IsLoaded)
            {
                return;
            }

            var vmd1Parameters = new Vmd1Parameters
            {
                Vmd1ConfigurationDto = vmd1Dto,
                SelectedCamera = selectedCamera,
                ServerId = serverId
            };

            vmd1ConfigDialog.OpenConfigurationDialog(vmd1Parameters, owner.Window);
        }

        /// <summary>
        /// Requires an owner and a camera id. When no non-MJPEG quality exists, it shows an error
        /// box to the user and returns Unknown to the caller.
        /// </summary>
        private async Task<QualityLevel> GetQualityLevelToUseAsync(
            Window owner,
            int? cameraId,
            QualityLevel preferredQualityLevel,
            ServerId serverId)
        {
            Parameter.RequiresNotNull(owner);
            Parameter.Requires(cameraId != null);

            var qualityLevelToUse = await GetNonMjpegQualityLevelToUseAsync(owner, cameraId.Value, preferredQualityLevel, serverId);
            if (qualityLevelToUse == QualityLevel.Unknown)
            {
                ShowAcapVmdMjpegNotSupported(owner);
            }

            return qualityLevelToUse;
        }

        private Task<QualityLevel> GetNonMjpegQualityLevelToUseAsync(
            Window owner,
            int cameraId,
            QualityLevel preferredQualityLevel,
            ServerId serverId)
        {
            // Runs the media profile fetch under a progress display that has a title and message.
            // The lambda's result becomes the task's result.
            return progressService.ShowProgressWithTelemetryAsync(
                owner,
                async (model, ct) =>
                {
                    model.Title = Resources.MotionDetection_GetAdditionalInfoTitle;
                    model.Message = Resources.MotionDetection_GetAdditionalInfo;

                    // Sets the error text shown if the fetch throws any Exception.
                    model.AddErrorMessage<Exception>(Resources.MotionDetection_GetAdditionalInfoFailed);

                    // Asks for one camera only, so exactly one profile set is expected back.
                    var cameraMediaProfiles = await mediaProfileService.GetCameraMediaProfilesAsync(new[] { new CameraId(cameraId, serverId) }, ct);
                    return GetNonMjpegQualityLevelToUse(cameraMediaProfiles, preferredQualityLevel);
                },
                UserInteractionTelemetryResources.GetAdditionalMotionDetectionInfo);
        }

        private static QualityLevel GetNonMjpegQualityLevelToUse(
            IEnumerable<CameraMediaProfilesDto> cameraMediaProfilesDtos,
            QualityLevel preferredQualityLevel)
        {
            // Single() throws unless the service returns exactly one entry for the camera that was
            // asked for.
            return GetNonMjpegQualityLevelToUseAccordingToPriority(cameraMediaProfilesDtos.Single(), preferredQualityLevel);
        }

        /// <summary>
        /// Walks the fallback list for the starting level and returns the first level whose profile
        /// exists and is not MJPEG. Example: preferred Medium, Medium is MJPEG, Low is H.264 gives
        /// Low. If every candidate is missing or MJPEG, it returns Unknown.
        /// </summary>
        private static QualityLevel GetNonMjpegQualityLevelToUseAccordingToPriority(
            CameraMediaProfilesDto cameraMediaProfiles,
            QualityLevel preferredQualityLevel)
        {
            // With no preference (Unknown), High is the starting point, so all three levels are
            // tried.
            var qualityLevel = QualityLevel.High;

            if (preferredQualityLevel != QualityLevel.Unknown)
            {
                qualityLevel = preferredQualityLevel;
            }

            foreach (var priority in QualityLevelPriorities[qualityLevel])
            {
                var profile = GetCameraMediaProfile(cameraMediaProfiles, priority);
                // A missing profile for a level is skipped, just like an MJPEG one.
                if (profile != null && profile.VideoProfile.Encoding != VideoEncodingDto.MJPEG)
                {
                    return priority;
                }
            }

            return QualityLevel.Unknown;
        }

        /// <summary>
        /// Maps High, Medium and Low to the matching profile property. Any other value, Unknown
        /// included, fails through the asserter.
        /// </summary>
        private static CameraMediaProfileDto GetCameraMediaProfile(CameraMediaProfilesDto cameraMediaProfilesDto, QualityLevel requestedQualityLevel)
        {
            switch (requestedQualityLevel)
            {
                case QualityLevel.High:
                    return cameraMediaProfilesDto.HighProfile;
                case QualityLevel.Medium:
                    return cameraMediaProfilesDto.MediumProfile;
                case QualityLevel.Low:
                    return cameraMediaProfilesDto.LowProfile;
                default:
                    throw Asserter.FailException("Invalid quality level {0}", requestedQualityLevel);
            }
        }

        /// <summary>
        /// A blocking error box with telemetry, shown when the ACAP VMD dialog cannot be used
        /// because only MJPEG profiles are available.
        /// </summary>
        private void ShowAcapVmdMjpegNotSupported(Window owner)
        {
            viewService.ShowMessageBoxWithTelemetry(
                owner,
                Resources.MotionDetection_AcapVmdMjpegNotSupported,
                Resources.MotionDetection_AcapVmdMjpegNotSupportedTitle,
                MessageBoxButton.OK,
                MessageBoxImage.Error,
                UserInteractionTelemetryResources.VmdNotSupportedOnMjpeg);
        }
    }
}
