/*
 * Restarts devices by calling the restart facade on each relevant server and awaiting all of those
 * calls together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.RemoteAsync;
using Telvonex.Core.Contracts;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Restart;

namespace Client.Management.Restart.Private
{
    internal class RestartService : IRestartService
    {
        private readonly IRemoteCaller<IRestartFacade> restartFacadeCaller;

        public RestartService(IRemoteCaller<IRestartFacade> restartFacadeCaller)
        {
            this.restartFacadeCaller = restartFacadeCaller;
        }

        #region IRestartService implementation

        public async Task RestartDevicesAsync(IEnumerable<IdDto> devices)
        {
            Parameter.RequiresNotNull(devices);
            // An empty device sequence fails this check, so no server is called.
            Parameter.Requires(devices.Any());

            Task[] tasks = restartFacadeCaller.CallAsync(restartFacade => restartFacade.StartRestartJobAsync(devices)).OnRelevantServers();
            // Task.WhenAll completes only after every server's task ends, and faults if any of
            // them faulted.
            await Task.WhenAll(tasks);
        }

        #endregion
    }
}
