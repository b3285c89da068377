/*
 * Disconnects servers chosen by id or by status, or all servers, each under an owning view model,
 * and returns a bool asynchronously.
 */
using Telvonex.UI.Mvvm;
using Telvonex.ClientCommunication.Servers;

namespace Client.Application.LogOn.Services;

public interface IDisconnectService
{
    Task<bool> DisconnectAsync(IViewModelBase owner, IList<ServerId> serverIds);

    Task<bool> DisconnectAllAsync(IViewModelBase owner, bool manualLogoff);

    Task<bool> DisconnectAsync(IViewModelBase owner, IList<ServerStatus> servers);
}
