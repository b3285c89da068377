/*
 * Edits and deletes cameras for the configuration UI and fetches rule capabilities for a server.
 * Edit and delete each run their facade call inside a progress dialog with telemetry, after
 * setting the dialog's title, message and error text. Edit turns the UI's camera configs into edit
 * requests and turns the edit results back into config DTOs wrapped in result DTOs. Delete sends
 * only cameras that have an id and shows an error box when any removal is neither Ok nor Pending.
 * The capability getters pass their arguments to the rule capabilities facade and copy the results
 * into lists.
 */
using WindowsClientApi.Video.CameraCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.UI.Controls;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common.Telemetering;
using Client.Properties;
using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Video.CameraCore;
using WindowsClientApi.Video.CameraCore.Dtos;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.CameraInstallation;

namespace Client.Configuration.Cameras.CameraConfiguration
{
    internal class ConfigureCamerasService : IConfigureCamerasService
    {
        /// <summary>
        /// Set once by the constructor, which the container or caller supplies; none of the methods
        /// here replaces them.
        /// </summary>
        private readonly ICameraFacade cameraFacade;
        private readonly IRemoveCameraFacade removeCameraFacade;
        private readonly IRuleCapabilitiesFacade ruleCapabilitiesFacade;
        private readonly IProgressService progressService;
        private readonly IViewService viewService;

        public ConfigureCamerasService(
            ICameraFacade cameraFacade,
            IRuleCapabilitiesFacade ruleCapabilitiesFacade,
            IProgressService progressService,
            IRemoveCameraFacade removeCameraFacade,
            IViewService viewService)
        {
            this.cameraFacade = cameraFacade;
            this.ruleCapabilitiesFacade = ruleCapabilitiesFacade;
            this.progressService = progressService;
            this.removeCameraFacade = removeCameraFacade;
            this.viewService = viewService;
        }

        public async Task<IList<CameraResultDto>> EditAsync(IViewModelBase owner, IList<CameraConfigDto> camerasToEdit)
        {
            // Only the owner is checked up front; the camera list is first read inside the
            // progress delegate, when it is mapped to edit requests.
            Parameter.RequiresNotNull(owner);

            // The delegate gets the progress model and a cancellation token, and the facade task
            // it returns supplies the awaited results; a null result becomes an empty list when
            // the method returns.
            IEnumerable<EditCameraResultDto> result = await progressService.ShowProgressWithTelemetryAsync(
                            owner,
                            (model, ct) =>
                            {
                                model.Title = Resources.Cameras;
                                model.Message = Resources.Camera_Edit;
                                model.AddErrorMessage<Exception>(Resources.Camera_Failed_Edit);
                                // Mapping needs every camera to have both Id and Version, because
                                // the mapper reads their Value; a camera missing either throws
                                // inside the delegate, before any edit is sent.
                                IEnumerable<EditCameraDto> editCameraDtos = ToEditCameraDtos(camerasToEdit);
                                return cameraFacade.EditCamerasAsync(editCameraDtos.ToList(), ct);
                            },
                            UserInteractionTelemetryResources.UpdatingCamera);

            return result is null ? Enumerable.Empty<CameraResultDto>().ToList() : ToCameraResultDtos(result);
        }

        public Task DeleteAsync(IViewModelBase owner, IList<CameraConfigDto> cameras)
        {
            Parameter.RequiresNotNull(owner);
            return progressService.ShowProgressWithTelemetryAsync(
                            owner,
                            async (model, ct) =>
                            {
                                model.Title = Resources.Cameras;
                                model.Message = Resources.Cameras_Delete;
                                model.AddErrorMessage<Exception>(Resources.Cameras_Failed_Delete);
                                // Cameras without an Id are left out, so a list of three where one
                                // has no Id sends two removals.
                                IReadOnlyList<IdDto> removedCameras = [..cameras
                                    .Where(c => c.Id.HasValue)
                                    .Select(c => new IdDto(c.ServerId, c.Id!.Value))];

                                // Pending counts as success alongside Ok, and any other code
                                // triggers the error box; an empty result list never shows it.
                                if (((await removeCameraFacade.RemoveCamerasAsync(removedCameras)).Any(result =>
                                    result is not RemoveCameraResultCodeDto.Ok and not RemoveCameraResultCodeDto.Pending)))
                                {
                                    // The progress dialog is hidden first, so the modal error box
                                    // shows on its own.
                                    model.Hide();
                                    viewService.ShowMessageBoxWithTelemetry(
                                        Resources.Cameras_Failed_Delete,
                                        Resources.Cameras,
                                        System.Windows.MessageBoxButton.OK,
                                        System.Windows.MessageBoxImage.Error,
                                        UserInteractionTelemetryResources.FailedToRemoveCamera);
                                }
                            },
                            UserInteractionTelemetryResources.RemoveCamera);
        }

        public async Task<IList<CameraTriggerCapabilitiesDto>> GetCameraTriggerCapabilitiesAsync(
            ServerId serverId,
            bool shouldFlushCapabilities,
            CancellationToken ct)
        {
            // The spread copies the facade's enumerable into a new list; shouldFlushCapabilities
            // goes to the facade unchanged.
            return [..await ruleCapabilitiesFacade.GetAllCameraTriggerCapabilitiesAsync(serverId, shouldFlushCapabilities, ct)];
        }

        public async Task<IList<DeviceTriggerCapabilitiesDto>> GetDeviceTriggerCapabilitiesAsync(
            ServerId serverId,
            bool shouldFlushCapabilities,
            CancellationToken ct)
        {
            return [..await ruleCapabilitiesFacade.GetAllDeviceTriggerCapabilitiesAsync(serverId, shouldFlushCapabilities, ct)];
        }

        public async Task<IList<DeviceActionCapabilitiesDto>> GetDeviceActionCapabilitiesAsync(ServerId serverId, CancellationToken ct)
        {
            return [..await ruleCapabilitiesFacade.GetAllDeviceActionCapabilitiesAsync(serverId, ct)];
        }

        /// <summary>
        /// The collection expression builds the sequence at once, so a missing Id or Version fails
        /// here, not when a caller later enumerates it.
        /// </summary>
        private static IEnumerable<EditCameraDto> ToEditCameraDtos(IEnumerable<CameraConfigDto> camerasToEdit)
        {
            return [..camerasToEdit.Select(dto => new EditCameraDto(
                        dto.DeviceConnection,
                        dto.DeviceCredentialsDto,
                        dto.IsCredentialsChanged,
                        dto.ServerId,
                        dto.Id!.Value,
                        dto.Version!.Value,
                        dto.DeviceId,
                        dto.MacAddress,
                        dto.VideoView,
                        dto.Name,
                        dto.Description,
                        dto.IsEnabled))];
        }

        private static List<CameraResultDto> ToCameraResultDtos(IEnumerable<EditCameraResultDto> editResults)
        {
            return [..editResults.Select(result =>
            {
                // The rebuilt config takes connection, server, entity id and version, device id,
                // name, description and video view from the edit result. Credentials are set to
                // empty strings and the credentials-changed flag to false, so the returned config
                // carries no credentials. The remaining arguments are fixed literals, not taken
                // from the result.
                var dto = new CameraConfigDto(
                        result.DeviceConnection,
                        new DeviceCredentialsDto(string.Empty, string.Empty),
                        false,
                        result.ServerId,
                        result.EntityId,
                        result.EntityVersion,
                        result.DeviceId,
                        result.Name,
                        result.Description,
                        string.Empty,
                        false,
                        false,
                        result.VideoView,
                        1,
                        string.Empty,
                        true);
                // Each entry pairs the edit's result code with the rebuilt config and the device
                // id, keeping the order of the edit results.
                return new CameraResultDto(
                        result.Result,
                        dto,
                        result.DeviceId);
            })];
        }
    }
}
