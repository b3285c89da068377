/*
 * Gets and updates a server's scheduled export configuration; one GetAsync takes an owner window,
 * the other a cancellation token.
 */
namespace Client.Configuration.Server.ScheduledExport;

using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.Configuration.Cameras.Record.Data;

public interface IScheduledExport
{
    Task<bool> UpdateAsync(IViewModelBase owner, ServerId serverId, ScheduledExportConfigurationDO schedule);
    Task<ScheduledExportConfigurationDO> GetAsync(Window owner, ServerId serverId);
    Task<ScheduledExportConfigurationDO> GetAsync(ServerId serverId, CancellationToken ct);
}
