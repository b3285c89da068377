/*
 * Internal service that reads and updates a server's scheduled-export configuration, with a window
 * owning any UI. The update reports success as a bool.
 */
namespace Client.Configuration.Cameras.ScheduledExport
{
    using System.Threading.Tasks;
    using System.Windows;
    using Telvonex.ClientCommunication.Servers;
    using Record.Data;

    internal interface IScheduledExport
    {
        Task<bool> UpdateAsync(Window owner, ServerId serverId, ScheduledExportConfigurationDO schedule);

        Task<ScheduledExportConfigurationDO> GetAsync(Window owner, ServerId serverId);
    }
}
