/*
 * Sends a batch of I/O port settings to the server and stores the full port list the server
 * returns in AllPorts. The call blocks the worker, and the task cannot be cancelled.
 */
namespace Client.Configuration.Devices.IO.Communication
{
    using System;
    using System.Collections.Generic;

    using Telvonex.ClientCommunication;
    using Telvonex.ClientCommunication.Connection;
    using Telvonex.UI.Modules.Progress;

    using WindowsClientApi.DeviceHandling.IO;

    public class UpdateIOPortsTask : AsyncTask
    {
        private IList<IOPortDto> portsToUpdate;

        internal UpdateIOPortsTask(IRemoteServer remoteServer, IList<IOPortDto> portsToUpdate)
            : base(remoteServer)
        {
            // The estimate allows one second per port, so three ports give three seconds; a null
            // list fails here at Count.
            this.EstimatedDuration = TimeSpan.FromSeconds(portsToUpdate.Count);
            this.IsCancelSupported = false;
            // The list is copied, so later changes to the caller's list do not alter what is sent.
            this.portsToUpdate = new List<IOPortDto>(portsToUpdate);
        }

        public IOPortListDataDto AllPorts { get; private set; }

        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            using (IServiceHelper<IIOFacade> serviceHelper = this.RemoteServer.GetFacade<IIOFacade>())
            {
                this.PostProgress(0);

                this.AllPorts = serviceHelper.Service.UpdateAsync(this.RemoteServer.ServerId, this.portsToUpdate, System.Threading.CancellationToken.None).GetAwaiter().GetResult();

                return new AsyncTaskCompletedEventArgs(null, false, this);
            }
        }
    }
}
