/*
 * Wraps the reading and writing of a server's scheduled export configuration in a progress display
 * owned by a window. UpdateAsync converts the client-side schedule to a transfer object and sends
 * it. It turns each known failure result into a warning log and an information message box, and
 * returns true for any other result. GetAsync fetches the configuration and converts it back to
 * the client-side object. In both methods the progress callback sets the title, message and an
 * error text for any exception, then runs the facade call with the callback's cancellation token.
 */
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Configuration.Cameras.Record.Data;
using Client.Configuration.Cameras.Record;
using Client.Properties;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Video.Recording;
using System;
using System.Threading.Tasks;
using System.Windows;

namespace Client.Configuration.Cameras.ScheduledExport
{
    internal class ScheduledExport : IScheduledExport
    {
        private readonly IScheduledExportFacade scheduledExportFacade;
        private readonly IProgressService progressService;
        private readonly IViewService viewService;

        public ScheduledExport(IScheduledExportFacade scheduledExportFacade, IProgressService progressService, IViewService viewService)
        {
            this.scheduledExportFacade = scheduledExportFacade;
            this.progressService = progressService;
            this.viewService = viewService;
        }

        public async Task<bool> UpdateAsync(Window owner, Telvonex.ClientCommunication.Servers.ServerId serverId, ScheduledExportConfigurationDO schedule)
        {
            // Only the owner window is checked here, while serverId and schedule are used as
            // given.
            Parameter.RequiresNotNull(owner);

            ScheduledExportConfigurationResultDto result = await progressService.ShowProgressAsync(owner, (model, ct) =>
            {
                model.Title = Resources.ScheduledExport_Title;
                model.Message = Resources.ScheduledExport_Update;
                model.AddErrorMessage<Exception>(Resources.ScheduledExport_Failed_Update);
                // The server id is changed to its transfer type by an explicit cast. The schedule
                // conversion runs inside the progress callback, so it is covered by the same error
                // text as the call itself.
                return scheduledExportFacade.UpdateScheduledExportConfigurationAsync((ServerIdDto)serverId, schedule.ConvertToScheduledExportConfigurationDto(), ct);
            });


            // A null result from the progress service counts as a failed update and returns false
            // without showing a message box.
            if (result != null)
            {
                switch (result.Result)
                {
                    // Each known failure case logs a warning, shows its own localized message
                    // under the export title, and reports false so the caller can keep the dialog
                    // open.
                    case ScheduledExportConfigurationResult.InvalidPath:
                        Log.Warn("The specified path is invalid");
                        viewService.ShowMessageBox(owner, Resources.ScheduledExport_InvalidPath,
                                                   Resources.ScheduledExport_Title,
                                                   System.Windows.MessageBoxButton.OK,
                                                   MessageBoxImage.Asterisk);
                        return false;
                    case ScheduledExportConfigurationResult.UnauthorizedAccess:
                        Log.Warn("Unauthorized to access the specified path");
                        viewService.ShowMessageBox(owner, Resources.ScheduledExport_UnauthorizedAccess,
                                                   Resources.ScheduledExport_Title,
                                                   System.Windows.MessageBoxButton.OK,
                                                   MessageBoxImage.Asterisk);
                        return false;
                    case ScheduledExportConfigurationResult.NoRecordingCapability:
                        Log.Warn("No recording capability for the Lanreren.");
                        viewService.ShowMessageBox(owner, Resources.ScheduledExport_NoRecordingCapability,
                                                   Resources.ScheduledExport_Title,
                                                   System.Windows.MessageBoxButton.OK,
                                                   MessageBoxImage.Asterisk);
                        return false;
                    // Any result value not listed above counts as success.
                    default:
                        Log.Debug("Update successful");
                        return true;
                }
            }

            return false;
        }
        
        public Task<ScheduledExportConfigurationDO> GetAsync(Window owner, Telvonex.ClientCommunication.Servers.ServerId serverId)
        {
            Parameter.RequiresNotNull(owner);

            // The progress task is returned without being awaited, so the caller gets its result,
            // exceptions or cancellation directly.
            return progressService.ShowProgressAsync(owner, async (model, ct) =>
            {
                model.Title = Resources.ScheduledExport_Title;
                model.Message = Resources.ScheduledExport_Get;
                model.AddErrorMessage<Exception>(Resources.ScheduledExport_Failed_Get);
                // The conversion on the next line runs inside the callback, so it comes under the
                // same progress error text as the fetch.
                var dto = await scheduledExportFacade.GetScheduledExportConfigurationAsync((ServerIdDto)serverId, ct);
                return dto.ConvertToScheduledExportConfigurationDO();
            });
        }
    }
}
