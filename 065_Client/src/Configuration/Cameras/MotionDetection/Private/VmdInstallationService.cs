/*
 * Runs the two motion-detection steps that talk to the server behind progress dialogs with
 * telemetry: reading a camera's current and highest supported VMD version, and installing the
 * highest supported VMD on the camera. The version result from the first call feeds the second,
 * which reads its HighestSupportedVersion for the prompt text. An install reported as false or
 * failing with CameraMotionException ends as a false result rather than an exception.
 */
using WindowsClientApi.Video.MotionDetection;
using WindowsClientApi.Video.MotionDetection.AcapVmd;
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common.Cameras.Data;
using Client.Common.Telemetering;
using Client.Properties;
using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Video.MotionDetection;
using WindowsClientApi.Video.MotionDetection.AcapVmd;
using WindowsClientApi.Video.MotionDetection.LegacyVmd;
using WindowsClientApi.VideoSourceHandling.MotionDetection.LegacyVmd;

namespace Client.Configuration.Cameras.MotionDetection.Private
{
    internal class VmdInstallationService : IVmdInstallationService
    {
        private readonly IVmdVersionFacade _vmdVersionFacade;
        private readonly IAcapVmdInstallationFacade _acapVmdInstallationFacade;
        private readonly IProgressService _progressService;
        private readonly IViewService _viewService;

        public VmdInstallationService(
            IVmdVersionFacade vmdVersionFacade,
            IAcapVmdInstallationFacade acapVmdInstallationFacade,
            IProgressService progressService,
            IViewService viewService)
        {
            _vmdVersionFacade = vmdVersionFacade;
            _acapVmdInstallationFacade = acapVmdInstallationFacade;
            _progressService = progressService;
            _viewService = viewService;
        }

        /// <summary>
        /// Shows a progress dialog over owner while the version query runs; CommunicationException
        /// and CameraMotionException are both registered with the same get-configuration failure
        /// message.
        /// </summary>
        public Task<VmdVersionResultDto> GetCurrentAndHighestSupportedVmdVersionOrDefaultAsync(Window owner, int cameraId, ServerId serverId)
        {
            owner.RequiresNotNull();

            return _progressService.ShowProgressWithTelemetryAsync(owner,
                (model, ct) =>
                {
                    model.Title = Resources.MotionDetection;
                    model.Message = Resources.MotionDetection_GetConfiguration;
                    model.AddErrorMessage<CommunicationException>(Resources.MotionDetection_Failed_GetConfiguration);
                    model.AddErrorMessage<CameraMotionException>(Resources.MotionDetection_Failed_GetConfiguration);
                    // The delegate returns the facade's task directly and does not use the
                    // cancellation token; serverId is cast to its DTO form.
                    return _vmdVersionFacade.GetCurrentAndHighestSupportedVmdVersionAsync((ServerIdDto)serverId, cameraId);
                }, UserInteractionTelemetryResources.RetrievingMotionDetectionConfiguration);
        }

        /// <summary>
        /// Returns true only when the facade reports success. A false result shows an
        /// upgrade-failed box, a CameraMotionException is logged, and both give false; any other
        /// exception propagates.
        /// </summary>
        public async Task<bool> TryInstallHighestSupportedVmdAsync(Window owner, CameraModel selectedCamera, VmdVersionResultDto vmdVersionDto)
        {
            selectedCamera.RequiresNotNull();

            // Camera identity sent to the facade: the camera's server id cast to a Guid, plus its
            // numeric id.
            var cameraDto = new IdDto((Guid)selectedCamera.ServerId, selectedCamera.Id.Value);
            // The highest supported version is turned into a number and formatted into the message
            // before the dialog opens.
            var highestSupportedVmdVersion = Converter.ConvertToNumber(vmdVersionDto.HighestSupportedVersion);
            var message = CA.Core.Properties.ResourcesExtension.FormatUI(Resources.Install_MotionDetection_Message, highestSupportedVmdVersion);

            try
            {
                var installVmdSucceeded = await _progressService.ShowProgressWithTelemetryAsync(owner, async (model, ct) =>
                {
                    model.Title = Resources.Install_MotionDetection_Title;
                    model.Message = message;
                    model.AddErrorMessage<CameraMotionException>(Resources.MotionDetection_UpgradeFailed_Message);
                    // With RethrowExceptions set, errors are passed back out of the progress call,
                    // where the catch below handles CameraMotionException.
                    model.RethrowExceptions = true;

                    return await _acapVmdInstallationFacade.InstallHighestSupportedVmdAsync(cameraDto);
                }, UserInteractionTelemetryResources.InstallingTelvonexVmd);

                if (!installVmdSucceeded)
                {
                    _viewService.ShowMessageBoxWithTelemetry(Resources.MotionDetection_UpgradeFailed_Message,
                        Resources.MotionDetection_UpgradeFailed_Title, MessageBoxButton.OK, MessageBoxImage.Information, UserInteractionTelemetryResources.FailedToUpgradeVmd);
                    return false;
                }

                return true;
            }
            catch (CameraMotionException e)
            {
                Log.Warn($"Error when upgrading VMD version: {e.Message}");
                return false;
            }
        }
    }
}
