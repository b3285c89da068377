/*
 * Checks with the server's assign-IP facade whether one IP address is available, as a background
 * task. The answer is stored in IsAvailable. The task always completes with no error and not
 * cancelled, and any facade exception propagates from the worker.
 */
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Modules.Progress;
using WindowsClientApi.DeviceHandling.AssignIp;

namespace Client.Management.AssignIP.Communication
{
    #region Public classes

    public class IsAddressAvailableTask : AsyncTask
    {
        private readonly string ipAddress;

        internal IsAddressAvailableTask(IRemoteServer remoteServer, string ipAddress)
            : base(remoteServer)
        {
            this.ipAddress = ipAddress;
        }

        /// <summary>
        /// Stays false until the worker has run, so read it only after completion.
        /// </summary>
        public bool IsAvailable { get; private set; }

        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            using (var facadeHelper = RemoteServer.GetFacade<IAssignIPAddressFacade>())
            {
                PostProgress(0);

                IsAvailable = facadeHelper.Service.IsAddressAvailable(ipAddress);

                return new AsyncTaskCompletedEventArgs(null, false, this);
            }
        }
    }

    #endregion
}
