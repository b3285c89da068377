/*
 * Creates assign-IP tasks that are each bound to the RemoteServer this service was built with. A
 * caller starts a task, then reads its result property once it completes.
 */
using System.Collections.Generic;
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;

namespace Client.Management.AssignIP.Communication
{
    #region Public classes

    public class AssignIPService : ServiceBase
    {
        public AssignIPService(IRemoteServer remoteServer) : base(remoteServer)
        {
        }

        public IsAddressAvailableTask CreateIsAddressAvailableTask(string ipAddress)
        {
            return new IsAddressAvailableTask(RemoteServer, ipAddress);
        }

        public FindDiscoverableDevicesTask CreateFindDiscoverableDevicesTask(IList<int> deviceIds)
        {
            return new FindDiscoverableDevicesTask(RemoteServer, deviceIds);
        }
    }

    #endregion
}
