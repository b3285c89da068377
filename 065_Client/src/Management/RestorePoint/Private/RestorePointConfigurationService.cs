/*
 * Reads and writes a server's restore point configuration through the configuration facade,
 * wrapping each call in a progress dialog owned by the given view model. Both methods set the same
 * title, a read- or save-specific message and a failure message for any exception. They then pass
 * the dialog's cancellation token to the facade.
 */
using System;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Properties;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.DeviceHandling.RestorePoint;
using WindowsClientApi.DeviceHandling.RestorePoint.Dtos;

namespace Client.Management.RestorePoint.Private
{
    internal class RestorePointConfigurationService : IRestorePointConfigurationService
    {
        private readonly IRestorePointConfigurationFacade restorePointConfigurationFacade;
        private readonly IProgressService progressService;

        public RestorePointConfigurationService(IRestorePointConfigurationFacade restorePointConfigurationFacade,
            IProgressService progressService)
        {
            this.restorePointConfigurationFacade = restorePointConfigurationFacade;
            this.progressService = progressService;
        }

        public Task<RestorePointConfigurationDto> GetRestorePointConfigurationAsync(
            IViewModelBase owner,
            ServerId serverId)
        {
            // The facade's result is what the returned task yields, so callers get the
            // configuration once the progress dialog finishes.
            return progressService.ShowProgressAsync(
                owner,
                (model, ct) =>
                {
                    model.Title = Resources.RestorePointSettings_Title;
                    model.Message = Resources.RestorePointSettings_Retrieving;
                    model.AddErrorMessage<Exception>(Resources.RestorePointSettings_RetrievingFailed);

                    // The client's ServerId is converted explicitly to the DTO type the facade
                    // takes.
                    return restorePointConfigurationFacade.GetRestorePointConfigurationAsync((ServerIdDto)serverId, ct);
                });
        }

        /// <summary>
        /// The configuration is sent as given; no server id is passed separately, unlike the read
        /// path.
        /// </summary>
        public Task SetRestorePointConfigurationAsync(IViewModelBase owner, RestorePointConfigurationDto configuration)
        {
            return progressService.ShowProgressAsync(
                owner,
                (model, ct) =>
                {
                    model.Title = Resources.RestorePointSettings_Title;
                    model.Message = Resources.RestorePointSettings_Saving;
                    model.AddErrorMessage<Exception>(Resources.RestorePointSettings_SavingFailed);

                    return restorePointConfigurationFacade.SetRestorePointConfigurationAsync(configuration, ct);
                });
        }
    }
}
