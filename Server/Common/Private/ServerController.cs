using System;
using Telvonex.Core.Logging;
using Telvonex.DependencyInjection;

namespace Server.Common.Private
{
    internal sealed class ServerController : IServerController
    {
        private readonly IContainer container;
        private readonly object startLock = new object();
        private bool started;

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
