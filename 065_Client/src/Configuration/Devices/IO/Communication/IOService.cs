/*
 * Relays I/O port messages from the event messenger as ordinary .NET events for one server, and
 * creates the tasks that read, update and set I/O ports on that server. The constructor subscribes
 * both handlers with filters on the server id taken from the remote server. Messages for other
 * servers therefore never reach FlushRequired or PortStateChanged.
 */
namespace Client.Configuration.Devices.IO.Communication
{
    using System;
    using System.Collections.Generic;

    using Telvonex.ClientCommunication;
    using Telvonex.ClientCommunication.Connection;
    using Telvonex.ClientCommunication.Prism;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;

    using WindowsClientApi.DeviceHandling.IO;

    public class IOService : ServiceBase
    {
        private readonly ServerId serverId;

        public IOService(IRemoteServer remoteServer, IEventMessenger eventMessenger)
            : base(remoteServer)
        {
            this.serverId = remoteServer.ServerId;

            eventMessenger.Subscribe<IOPortFlushRequiredEventArgs>(this.OnFlushRequired, e => e.ServerId == this.serverId);
            eventMessenger.Subscribe<IOPortStateChangedEventArgs>(this.OnPortChanged, e => e.ServerId == this.serverId);
        }

        public event EventHandler FlushRequired;

        public event EventHandler<IOPortStateChangedEventArgs> PortStateChanged;

        public GetIOPortsTask CreateGetAllIOPortsTask(IList<Int32> specificPorts)
        {
            return new GetIOPortsTask(this.RemoteServer, specificPorts);
        }

        public UpdateIOPortsTask CreateUpdateIOPortsTask(IList<IOPortDto> ports)
        {
            return new UpdateIOPortsTask(this.RemoteServer, ports);
        }

        public SetIOStateTask CreateSetIOStateTask(Int32 portId, IOStateDto newState)
        {
            return new SetIOStateTask(this.RemoteServer, portId, newState);
        }

        /// <summary>
        /// Protected and virtual so a derived service can change how flush messages are relayed.
        /// </summary>
        protected virtual void OnFlushRequired(IOPortFlushRequiredEventArgs e)
        {
            Log.Debug("OnFlushRequired - " + this.serverId);
            if (this.FlushRequired != null)
            {
                // The flush message's own data is not forwarded; subscribers only learn that a
                // flush is needed, through EventArgs.Empty.
                this.FlushRequired(this, EventArgs.Empty);
            }
        }

        protected virtual void OnPortChanged(IOPortStateChangedEventArgs e)
        {
            Log.Debug("OnPortChanged - " + this.serverId);
            if (this.PortStateChanged != null)
            {
                // Port changes forward the original arguments, so subscribers receive the same
                // event data, including its ServerId.
                this.PortStateChanged(this, e);
            }
        }
    }
}
