using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using Server.Common.DatabaseHandling;
using Server.Common.DatabaseHandling.Private;
using Server.Video.Recording.Private.Adapters.Facades.RemoteApi;
using Telvonex.Core.Logging;

namespace Server.Common.IpcChannel.Private
{
    /// <summary>
    /// The server's IPC channel (Remoting) for the admin programs on this machine: the database backup facade at
    /// the configured interface name and the status facade at "status".
    /// </summary>
    internal sealed class IpcChannelHost
    {
        public const string StatusInterfaceName = "status";

        private readonly IIpcChannelConfiguration channelConfiguration;
        private readonly IDatabaseBackupFacadeConfiguration backupConfiguration;
        private IpcServerChannel channel;
        private DatabaseBackupFacade backupFacade;
        private StatusIpcFacade statusFacade;

        public IpcChannelHost(IIpcChannelConfiguration channelConfiguration, IDatabaseBackupFacadeConfiguration backupConfiguration)
        {
            this.channelConfiguration = channelConfiguration;
            this.backupConfiguration = backupConfiguration;
        }

        public void Open()
        {
            var properties = new Hashtable { { "name", "ServerIpcChannel" }, { "portName", channelConfiguration.PortName } };
            channel = new IpcServerChannel(properties, new BinaryServerFormatterSinkProvider());
            ChannelServices.RegisterChannel(channel, false);
            backupFacade = new DatabaseBackupFacade();
            statusFacade = new StatusIpcFacade();
            RemotingServices.Marshal(backupFacade, backupConfiguration.InterfaceName);
            RemotingServices.Marshal(statusFacade, StatusInterfaceName);
            Log.Info("IPC channel open: ipc://{0}/", channelConfiguration.PortName);
        }

        public void Close()
        {
            if (channel == null)
            {
                return;
            }

            RemotingServices.Disconnect(backupFacade);
            RemotingServices.Disconnect(statusFacade);
            ChannelServices.UnregisterChannel(channel);
            channel = null;
        }
    }
}
