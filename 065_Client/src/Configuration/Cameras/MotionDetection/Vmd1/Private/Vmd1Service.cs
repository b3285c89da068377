/*
 * Shows a progress dialog, owned by a WPF window, while the client reads or writes a camera's VMD1
 * motion-detection configuration. Each public method checks the owner and then passes the progress
 * service a delegate. The delegate sets the dialog's title, message and error text, then calls the
 * configuration facades with the dialog's cancellation token. A write updates the VMD1
 * configuration first and the VMD version configuration second, and the version call is given no
 * token.
 */
namespace Client.Configuration.Cameras.MotionDetection.Vmd1.Private
{
    using System;
    using System.Threading.Tasks;
    using System.Windows;
    using Telvonex.Core.Contracts;
    using Telvonex.UI.Controls.Progress;
    using global::Client.Properties;
    using WindowsClientApi.Common.ServerManagement;
    using WindowsClientApi.Video.MotionDetection;
    using WindowsClientApi.Video.MotionDetection.Vmd1;

    public class Vmd1Service : IVmd1Service
    {
        private readonly IVmdVersionFacade vmdVersionFacade;
        private readonly IVmd1ConfigurationFacade vmd1ConfigurationFacade;
        private readonly IProgressService progressService;

        public Vmd1Service(IVmdVersionFacade vmdVersionFacade, IVmd1ConfigurationFacade vmd1ConfigurationFacade, IProgressService progressService)
        {
            progressService.RequiresNotNull();
            vmdVersionFacade.RequiresNotNull();
            vmd1ConfigurationFacade.RequiresNotNull();

            this.vmdVersionFacade = vmdVersionFacade;
            this.vmd1ConfigurationFacade = vmd1ConfigurationFacade;
            this.progressService = progressService;
        }

        public Task<Vmd1ConfigurationDto> GetConfigurationAsync(Window owner, int? cameraId, Telvonex.ClientCommunication.Servers.ServerId serverId)
        {
            // Only the owner is checked here; cameraId may be null and is passed to the facade
            // unchanged.
            owner.RequiresNotNull();

            return progressService.ShowProgressAsync(owner,
                (model, ct) =>
                {
                    model.Title = Resources.MotionDetection_Title;
                    model.Message = Resources.MotionDetection_GetConfiguration;
                    model.AddErrorMessage<Exception>(Resources.MotionDetection_Failed_GetConfiguration);
                    // The facade task is returned without being awaited, so the progress service
                    // receives the read's result and any failure directly.
                    return vmd1ConfigurationFacade.GetConfigurationAsync(new ServerIdDto(serverId), cameraId, ct);
                });
        }

        public Task SetConfigurationAsync(Window owner, int? cameraId, Telvonex.ClientCommunication.Servers.ServerId serverId, VmdVersionConfigurationDto vmdVersionConfigurationDto, Vmd1ConfigurationDto vmd1ConfigurationDto)
        {
            owner.RequiresNotNull();

            return progressService.ShowProgressAsync(owner,
                async (model, ct) =>
                {
                    model.Title = Resources.MotionDetection_Title;
                    model.Message = Resources.MotionDetection_Update;
                    model.AddErrorMessage<Exception>(Resources.MotionDetection_Failed_Update);

                    // The version write starts only after this call completes. If this call
                    // throws, the version configuration is not written.
                    await vmd1ConfigurationFacade.SetConfigurationAsync((ServerIdDto)serverId, vmd1ConfigurationDto, cameraId, ct);
                    await vmdVersionFacade.SetConfigurationAsync((ServerIdDto)serverId, cameraId, vmdVersionConfigurationDto);
                });
        }
    }
}
