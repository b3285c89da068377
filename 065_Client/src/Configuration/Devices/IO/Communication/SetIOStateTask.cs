/*
 * Sets one output port to a new state on the server and blocks the worker until the asynchronous
 * facade call ends. The task cannot be cancelled and reports success whenever the call returns.
 */
namespace Client.Configuration.Devices.IO.Communication
{
    using System;

    using Telvonex.ClientCommunication;
    using Telvonex.ClientCommunication.Connection;
    using Telvonex.UI.Modules.Progress;

    using WindowsClientApi.DeviceHandling.IO;


    public class SetIOStateTask : AsyncTask
    {
		private int portId;
		
		private IOStateDto newState;

		internal SetIOStateTask(IRemoteServer remoteServer, Int32 portId, IOStateDto newState)
			: base(remoteServer)
		{
			this.IsCancelSupported = false;
			this.portId = portId;
			this.newState = newState;
		}

		protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
		{
			using (IServiceHelper<IIOFacade> serviceHelper = this.RemoteServer.GetFacade<IIOFacade>())
			{
				this.PostProgress(0);
				// The port is addressed by an IdDto built from this server's id and the port
				// number. GetAwaiter().GetResult() rethrows a failure as its own exception rather
				// than as an AggregateException.
				serviceHelper.Service.SetOutputStateAsync(new WindowsClientApi.Common.IdDto(this.RemoteServer.ServerId, this.portId), this.newState, System.Threading.CancellationToken.None).GetAwaiter().GetResult();
				return new AsyncTaskCompletedEventArgs(null, false, this);
			}
		}
	}
}
