/*
 * Reads and writes a camera's image configuration through a facade, with each call wrapped in a
 * progress dialog owned by the given window. Each method fills the progress model's title, message
 * and a failure text for Exception before any remote work starts. It then builds an IdDto from the
 * server's Guid and the camera number. Data-object and transfer-object forms are converted by
 * DtoDOConverter in the needed direction, and the progress service's cancellation token is passed
 * on to the facade.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Controls.Progress;
using Client.Configuration.Cameras.ImageConfiguration.Data;
using Client.Properties;
using WindowsClientApi.Common;
using WindowsClientApi.Video.ImageConfiguration;

namespace Client.Configuration.Cameras.ImageConfiguration.Process
{
    internal class ImageConfiguration : IImageConfiguration
    {
        private readonly IImageConfigurationFacade imageConfigurationFacade;
        private readonly IProgressService progressService;

        public ImageConfiguration(IImageConfigurationFacade imageConfigurationFacade, IProgressService progressService)
        {
            this.imageConfigurationFacade = imageConfigurationFacade;
            this.progressService = progressService;
        }

        /// <summary>
        /// Requires a non-null owner. The returned task yields the fetched DTO converted to a data
        /// object.
        /// </summary>
        public Task<ImageConfigurationDO> GetImageConfigurationAsync(Window owner, ServerId serverId, int cameraId)
        {
            owner.RequiresNotNull();

            return progressService.ShowProgressAsync<ImageConfigurationDO>
            (
                owner, async (model, ct) =>
                {
                    model.Title = Resources.CameraManagement_ImageConfiguration_Title;
                    model.Message = Resources.CameraManagement_GetImageConfiguration;
                    // Registered before the facade call so a failure during the fetch has a
                    // failure text.
                    model.AddErrorMessage<Exception>(Resources.CameraManagement_GetImageConfiguration_Failed);

                    var id = new IdDto((Guid)serverId, cameraId);
                    ImageConfigurationDto dto = await imageConfigurationFacade.GetImageConfigurationAsync(id, ct);
                    ImageConfigurationDO imageConfiguration = DtoDOConverter.ConvertToDO(dto);
                    return imageConfiguration;
                }
            );
        }

        /// <summary>
        /// One method serves both a normal set and a revert. isReverting only changes the log text
        /// and the title, message and failure strings.
        /// </summary>
        public Task<bool> SetImageConfigurationAsync(Window owner, ServerId serverId, int cameraId, ImageConfigurationDO imageConfiguration, bool isReverting)
        {
            owner.RequiresNotNull();
            imageConfiguration.RequiresNotNull();

            Log.Info(((isReverting ? "Reverting" : "Setting") + " the image configuration."));

            return progressService.ShowProgressAsync<bool>
            (
                owner, async (model, ct) =>
                {
                    model.Title = isReverting
                        ? Resources.CameraManagement_RevertImageConfiguration_Title
                        : Resources.CameraManagement_SetImageConfiguration_Title;

                    model.Message = isReverting
                        ? Resources.CameraManagement_RevertImageConfiguration
                        : Resources.CameraManagement_SetImageConfiguration;

                    model.AddErrorMessage<Exception>
                    (
                        isReverting 
                            ? Resources.CameraManagement_RevertImageConfiguration_Failed
                            : Resources.CameraManagement_SetImageConfiguration_Failed
                    );

                    var id = new IdDto((Guid)serverId, cameraId);
                    ImageConfigurationDto imageConfigurationDto = DtoDOConverter.ConvertToDto(imageConfiguration);
                    await imageConfigurationFacade.SetImageConfigurationAsync(id, imageConfigurationDto, ct);
                    // True is returned after the facade call completes. The lambda only reaches
                    // this line if that call did not throw.
                    return true;
                }
            );
        }
    }
}
