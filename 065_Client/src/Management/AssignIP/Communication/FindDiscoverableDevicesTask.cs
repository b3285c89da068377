/*
 * Asks the server's assign-IP facade which of the given device ids are discoverable, as a
 * background task. The answer is stored in DiscoveredDevices. The task always completes with no
 * error and not cancelled, whatever IsCancelPending says, and facade exceptions are not caught
 * here.
 */
using System;
using System.Collections.Generic;
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Modules.Progress;
using WindowsClientApi.DeviceHandling.AssignIp;

namespace Client.Management.AssignIP.Communication
{
    #region Public classes

    public class FindDiscoverableDevicesTask : AsyncTask
    {
        private readonly IList<int> deviceIds;

        internal FindDiscoverableDevicesTask(IRemoteServer remoteServer, IList<int> deviceIds)
            : base(remoteServer)
        {
            this.deviceIds = deviceIds;
            // Ten seconds is given as the expected run time of the discovery.
            EstimatedDuration = TimeSpan.FromSeconds(10);
        }

        /// <summary>
        /// Null until the worker has run.
        /// </summary>
        public IList<int> DiscoveredDevices { get; private set; }

        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            using (var facadeHelper = RemoteServer.GetFacade<IAssignIPAddressFacade>())
            {
                PostProgress(0);

                DiscoveredDevices = facadeHelper.Service.DiscoverLocalInList(deviceIds);

                return new AsyncTaskCompletedEventArgs(null, false, this);
            }
        }
    }

    #endregion
}
