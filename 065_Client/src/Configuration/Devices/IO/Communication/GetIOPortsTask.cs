/*
 * Reads I/O port data from the connected server in a background task, either for a given list of
 * port numbers or, when that list is null, with null passed on. The worker blocks on the
 * asynchronous facade call and keeps the result in PortData, while SpecificPorts exposes the
 * requested ports.
 */
using System.Collections.Generic;
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using Telvonex.Core.Logging;
using Telvonex.UI.Modules.Progress;
using WindowsClientApi.DeviceHandling.IO;
using WindowsClientApi.Common.RemoteAsync;


namespace Client.Configuration.Devices.IO.Communication
{
    public class GetIOPortsTask : AsyncTask
    {
        private IOPortListDataDto portData;
        //can be null
        private List<int> specificPorts;

        internal GetIOPortsTask(IRemoteServer remoteServer, IList<int> specificPorts) 
            : base(remoteServer)
        {
            this.IsCancelSupported = false;
            // The list is copied so later changes to the caller's list do not alter the request; a
            // null list stays null and goes to the server unchanged.
            if(specificPorts != null)
                this.specificPorts = new List<int>(specificPorts);
            else
                this.specificPorts = null;
        }

        public IOPortListDataDto PortData
        {
            get { return portData; }
        }


        public IList<int> SpecificPorts
        {
            get { return this.specificPorts; }
        }

        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            AsyncTaskCompletedEventArgs e;
            using (var service = RemoteServer.GetFacade<IIOFacade>())
            {
                this.PostProgress(0);
                Log.Debug("Before GetPortsData");
                // GetAwaiter().GetResult() blocks this worker thread until the call ends and
                // rethrows a failure as its own exception rather than wrapped in an
                // AggregateException.
                portData = service.Service.GetPortsDataAsync(RemoteServer.ServerId, specificPorts, System.Threading.CancellationToken.None).GetAwaiter().GetResult();
                Log.Debug("After GetPortsData");
                e = new AsyncTaskCompletedEventArgs(null, false, this);

            }
            return e;
        }


    }
}
