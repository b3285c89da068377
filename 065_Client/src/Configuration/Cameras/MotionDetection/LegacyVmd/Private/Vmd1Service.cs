namespace Client.Configuration.Cameras.MotionDetection.LegacyVmd.Private
{
    using System;
    using System.Threading.Tasks;
    using System.Windows;
    using Telvonex.Core.Contracts;
    using Telvonex.UI.Controls.Progress;
    using global::Client.Properties;
    using WindowsClientApi.Common.ServerManagement;
    using WindowsClientApi.Video.MotionDetection.LegacyVmd;

    /// <summary>
    /// Loads and saves the legacy VMD settings of one camera, each call running behind a progress
    /// dialog owned by the given window.
    /// </summary>
    public class Vmd1Service : IVmd1Service
    {
        private readonly IVmd1ConfigurationFacade vmd1ConfigurationFacade;
        private readonly IProgressService progressService;

        public Vmd1Service(IVmd1ConfigurationFacade vmd1ConfigurationFacade, IProgressService progressService)
        {
            progressService.RequiresNotNull();
            vmd1ConfigurationFacade.RequiresNotNull();

            this.vmd1ConfigurationFacade = vmd1ConfigurationFacade;
            this.progressService = progressService;
        }

        public Task<Vmd1ConfigurationDto> GetConfigurationAsync(Window owner, int? cameraId, Telvonex.ClientCommunication.Servers.ServerId serverId)
        {
            owner.RequiresNotNull();

            return progressService.ShowProgressAsync(owner,
                (model, ct) =>
                {
                    model.Title = Resources.MotionDetection_Title;
                    model.Message = Resources.MotionDetection_GetConfiguration;
                    model.AddErrorMessage<Exception>(Resources.MotionDetection_Failed_GetConfiguration);
                    return vmd1ConfigurationFacade.GetConfigurationAsync(new ServerIdDto(serverId), cameraId, ct);
                });
        }

        public Task SetConfigurationAsync(Window owner, int? cameraId, Telvonex.ClientCommunication.Servers.ServerId serverId, Vmd1ConfigurationDto vmd1ConfigurationDto)
        {
            owner.RequiresNotNull();

            return progressService.ShowProgressAsync(owner,
                (model, ct) =>
                {
                    model.Title = Resources.MotionDetection_Title;
                    model.Message = Resources.MotionDetection_Update;
                    model.AddErrorMessage<Exception>(Resources.MotionDetection_Failed_Update);
                    return vmd1ConfigurationFacade.SetConfigurationAsync((ServerIdDto)serverId, vmd1ConfigurationDto, cameraId, ct);
                });
        }
    }
}
