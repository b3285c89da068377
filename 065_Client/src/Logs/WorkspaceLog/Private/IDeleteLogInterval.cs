/*
 * Reads and writes log settings on a server through an owner window; the setter returns a bool
 * result.
 */
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Common.LogHandling.Dtos;

namespace Client.Logs.WorkspaceLog.Private
{
    public interface IDeleteLogInterval
    {
        System.Threading.Tasks.Task<LogSettingsDto> GetAsync(Window owner, ServerId serverId);
        System.Threading.Tasks.Task<bool> SetAsync(Window owner, LogSettingsDto logSettings);
    }
}
