using System;
using Server.Common.DatabaseHandling;
using Server.Common.IpcChannel;
using Server.Common.IpcChannel.Private;
using Telvonex.Core.Logging;
using Telvonex.DependencyInjection;

namespace Server.Common.Private
{
    internal sealed class ServerController : IServerController
    {
        private readonly IContainer container;
        private readonly object startLock = new object();
        private bool started;
        private IpcChannelHost ipcChannelHost;

        public ServerController(IContainer container)
        {
            this.container = container;
        }

        public void StartServer()
        {
            lock (this.startLock)
            {
                var publisher = this.container.Resolve<IServerStartupEventPublisher>();
                var eventId = publisher.NewEvent("Starting server components");
                try
                {
                    // The IPC channel of the admin programs on this machine (backup, status): ipc://<port name>/backup.
                    var ipcInterfaces = new WindowsClientApi.Common.IpcRemoteFacades.Acs.AcsServerIpcInterfaces();
                    this.ipcChannelHost = new IpcChannelHost(new IpcChannelConfiguration(ipcInterfaces.PortName), new DatabaseBackupFacadeConfiguration(WindowsClientApi.Common.IpcRemoteFacades.Acs.AcsServerIpcInterfaces.BackupInterfaceName));
                    this.ipcChannelHost.Open();
                    this.started = true;
                    publisher.EventStatus(eventId, EventStatus.OK);
                    Log.Info("Server started");
                }
                catch (Exception ex)
                {
                    publisher.EventStatus(eventId, EventStatus.Fatal, ex.Message);
                    Log.Fatal(ex);
                    throw;
                }
            }
        }

        public void StopServer()
        {
            lock (this.startLock)
            {
                if (!this.started)
                {
                    return;
                }

                this.started = false;
                this.ipcChannelHost.Close();
                this.container.Dispose();
                Log.Info("Server stopped");
            }
        }

        public void Resume()
        {
            Log.Info("Server resumed");
        }
    }
}
