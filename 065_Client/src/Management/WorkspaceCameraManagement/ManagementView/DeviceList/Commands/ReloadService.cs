/*
 * Reloads devices by calling the reload facade on each relevant server and awaiting all of those
 * calls together, with cancellation supported.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.RemoteAsync;
using Telvonex.Core.Contracts;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Reload;

namespace Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList.Commands
{
    internal class ReloadService : IReloadService
    {
        private readonly IRemoteCaller<IReloadFacade> reloadFacadeCaller;

        public ReloadService(IRemoteCaller<IReloadFacade> reloadFacadeCaller)
        {
            this.reloadFacadeCaller = reloadFacadeCaller;
        }

        #region IReloadService implementation

        public async Task ReloadAsync(IEnumerable<IdDto> reloadDeviceDtos, CancellationToken ct)
        {
            // An empty sequence is not rejected here, so the servers are still called.
            Parameter.RequiresNotNull(reloadDeviceDtos);

            // The token is handed both to the facade call and to CallAsync, so cancellation
            // reaches both the call dispatch and the remote reload.
            Task[] relevantServersTasks = reloadFacadeCaller.CallAsync(f => f.ReloadAsync(reloadDeviceDtos, ct), ct).OnRelevantServers();
            await Task.WhenAll(relevantServersTasks);
        }

        #endregion
    }
}
