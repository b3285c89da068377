/*
 * Reads and writes a server's log settings while a progress window is shown over the given owner
 * window. Each method hands its work to the progress service as a callback. The callback sets the
 * progress model's title and message and registers an error text for any exception, then awaits
 * the log settings facade. GetAsync returns the settings it fetched; SetAsync returns true once
 * the write completes.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using WindowsClientApi.Common.LogHandling;
using WindowsClientApi.Common.LogHandling.Dtos;
using Telvonex.Core.Contracts;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Controls.Progress;
using Client.Logs.WorkspaceLog.Private;
using Client.Properties;

namespace Client.Logs.WorkspaceLog
{
    public class DeleteLogInterval : IDeleteLogInterval
    {
        private readonly ILogSettingsFacade logSettingsFacade;
        private readonly IProgressService progressService;

        public DeleteLogInterval(ILogSettingsFacade logSettingsFacade, IProgressService progressService)
        {
            this.logSettingsFacade = logSettingsFacade;
            this.progressService = progressService;
        }

        public Task<LogSettingsDto> GetAsync(Window owner, ServerId serverId)
        {
            // The owner is checked before the progress window is created, because the window is
            // shown over it.
            owner.RequiresNotNull(nameof(owner));

            return progressService.ShowProgressAsync(owner, async (model, ct) =>
            {
                model.Title = Resources.DeleteLogInterval_Title;
                model.Message = Resources.DeleteLogInterval_Get;
                // Registered before the awaited call, so the text is in place for any exception
                // the fetch raises.
                model.AddErrorMessage<System.Exception>(Resources.DeleteLogInterval_Failed_Get);
                return await logSettingsFacade.GetLogSettingsAsync(serverId);
            });
        }

        public Task<bool> SetAsync(Window owner, LogSettingsDto logSettings)
        {
            owner.RequiresNotNull(nameof(owner));

            return progressService.ShowProgressAsync(owner, async (model, ct) =>
            {
                model.Title = Resources.DeleteLogInterval_Title;
                model.Message = Resources.DeleteLogInterval_Set;
                model.AddErrorMessage<System.Exception>(Resources.DeleteLogInterval_Failed_Set);

                // Closing the progress does not abort the server write.
                await logSettingsFacade.SetLogSettingsAsync(logSettings);
                // This is reached only after the write has finished without throwing, so the bool
                // carries no other outcome.
                return true;
            });
        }
    }
}
