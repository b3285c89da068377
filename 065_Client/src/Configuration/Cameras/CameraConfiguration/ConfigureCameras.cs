/*
 * Runs camera edits and deletions against a server behind a progress dialog owned by a window, and
 * fetches the trigger capabilities of cameras. For edits, each CameraConfigDto becomes an
 * EditCameraDto tagged with the server id and goes through the camera facade. The returned results
 * are then mapped back into CameraResultDto pairs of outcome and configuration. Deletes send only
 * the ids of cameras that have one. Each progress callback sets the dialog title, the message and
 * an error text for exceptions before it starts the facade call.
 */
namespace Client.Configuration.Cameras.CameraConfiguration
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;

    using Telvonex.ClientCommunication.Prism;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Contracts;
    using Telvonex.UI.Controls.Progress;

    using Client.Properties;

    using WindowsClientApi.Common;
    using WindowsClientApi.DeviceHandling.Devices;
    using WindowsClientApi.Services.RuleHandling;
    using WindowsClientApi.Video.Cameras;

    #endregion

    /// <summary>
    ///     The configure cameras class handles the editing and deletion of cameras.
    /// </summary>
    internal class ConfigureCameras
    {
        private const int DurationPerCameraSeconds = 3;

        private const int InitialDelay = 1;

        private readonly ICameraFacade cameraFacade;

        private readonly IDeviceEventTriggerFacade deviceEventTriggerFacade;

        private readonly IProgressService progressService;

        /// <summary>
        /// Resolves the three collaborators from the service locator, while the other constructor
        /// lets them be supplied directly.
        /// </summary>
        public ConfigureCameras()
            : this(
                ServiceLocator.Get<ICameraFacade>(), 
                ServiceLocator.Get<IDeviceEventTriggerFacade>(), 
                ServiceLocator.Get<IProgressService>())
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="ConfigureCameras" /> class.
        /// </summary>
        /// <param name="cameraFacade">The camera facade.</param>
        /// <param name="deviceEventTriggerFacade">The device event trigger facade.</param>
        /// <param name="progressService">The progress service.</param>
        public ConfigureCameras(
            ICameraFacade cameraFacade, 
            IDeviceEventTriggerFacade deviceEventTriggerFacade, 
            IProgressService progressService)
        {
            this.cameraFacade = cameraFacade;
            this.deviceEventTriggerFacade = deviceEventTriggerFacade;
            this.progressService = progressService;
        }

        #region Methods

        /// <summary>
        /// Edits all given cameras in one facade call; the conversion to EditCameraDto runs inside
        /// the progress callback, and the facade call there receives the callback's cancellation
        /// token.
        /// </summary>
        internal async Task<IList<CameraResultDto>> EditAsync(
            Window owner, ServerId serverId, IList<CameraConfigDto> camerasToEdit)
        {
            Parameter.RequiresNotNull(owner);

            IEnumerable<EditCameraResultDto> editResults = await
                this.progressService.ShowProgressAsync(
                    owner,
                    (model, ct) =>
                        {
                            model.Title = Resources.Cameras_Title;
                            model.Message = Resources.Camera_Edit;

                            model.AddErrorMessage<Exception>(Resources.Camera_Failed_Edit);

                            IEnumerable<EditCameraDto> editCameraDtos = ToEditCameraDtos(camerasToEdit, serverId);

                            return this.cameraFacade.EditCamerasAsync(editCameraDtos, ct);
                        });

            // A null outcome from the progress service yields an empty list instead of null, so
            // callers can enumerate the result without a check.
            return editResults == null ? Enumerable.Empty<CameraResultDto>().ToList() : ToCameraResultDtos(editResults);
        }

        internal Task DeleteAsync(
            Window owner, ServerId serverId, IList<CameraConfigDto> cameras)
        {
            Parameter.RequiresNotNull(owner);

            return this.progressService.ShowProgressAsync(
                owner,
                (model, ct) =>
                    {
                        model.Title = Resources.Cameras_Title;
                        model.Message = Resources.Cameras_Delete;

                        model.AddErrorMessage<Exception>(Resources.Cameras_Failed_Delete);

                        // Cameras with no Id are skipped rather than failing: three cameras of
                        // which one has no Id produce two IdDto values for the given server.
                        IList<IdDto> cameraIds = cameras.Where(c => c.Id.HasValue)
                            .Select(c => new IdDto(serverId, c.Id.Value)).ToList();
                        return this.cameraFacade.RemoveCamerasAsync(cameraIds);
                    });
        }

        /// <summary>
        /// Passes shouldFlushCapabilities straight through to the trigger facade and copies the
        /// returned sequence into a list.
        /// </summary>
        internal async Task<IList<CameraTriggerCapabilitiesDto>> GetCameraTriggerCapabilitiesAsync(
            ServerId serverId, bool shouldFlushCapabilities, CancellationToken ct)
        {
            IEnumerable<CameraTriggerCapabilitiesDto> enumerable =
                await
                    this.deviceEventTriggerFacade.GetAllTriggerCapabilitiesAsync(serverId, shouldFlushCapabilities, ct);

            return enumerable.ToList();
        }

        /// <summary>
        /// Requires every camera to have Id and Version set, because reading Value on an empty
        /// nullable throws InvalidOperationException. ToList runs the projection at once, so such a
        /// failure surfaces in this call rather than during a later enumeration.
        /// </summary>
        private static IEnumerable<EditCameraDto> ToEditCameraDtos(
            IEnumerable<CameraConfigDto> camerasToEdit, ServerId serverId)
        {
            return
                camerasToEdit.Select(
                    dto =>
                    new EditCameraDto(
                        serverId, 
                        dto.Id.Value, 
                        dto.Version.Value, 
                        dto.SerialNumber, 
                        dto.Address, 
                        dto.Port, 
                        dto.VideoSource, 
                        dto.Name, 
                        dto.IsEnabled, 
                        dto.UserName, 
                        dto.Password, 
                        dto.IsPasswordChanged, 
                        dto.InterfaceId)).ToList();
        }

        /// <summary>
        /// Rebuilds a CameraConfigDto from each edit result and pairs it with that result's
        /// DeviceOperationResult, keeping the order of the facade's results.
        /// </summary>
        private static List<CameraResultDto> ToCameraResultDtos(IEnumerable<EditCameraResultDto> editResults)
        {
            return
                editResults.Select(
                    result =>
                        {
                            DeviceOperationResult operationResult = result.Result;
                            // Password is set to null, so a returned configuration never carries a
                            // password; serial number, enabled state and interface id are not
                            // filled from the result.
                            var config = new CameraConfigDto
                                             {
                                                 Id = result.EntityId, 
                                                 Version = result.EntityVersion, 
                                                 Address = result.Address, 
                                                 Port = result.Port, 
                                                 VideoSource =
                                                     result.VideoSource, 
                                                 UserName = result.UserName, 
                                                 Password = null, 
                                                 Name = result.Name, 
                                                 HostName = 
                                                     result.HostName
                                             };

                            return new CameraResultDto(operationResult, config);
                        }).ToList();
        }

        #endregion
    }
}
