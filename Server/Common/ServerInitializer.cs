using System;
using Telvonex.Core.Logging;
using Telvonex.DependencyInjection;
using Server.Common.Private;

namespace Server.Common
{
    /// <summary>
    /// Builds the server's container from the registrations the program makes and hands back the
    /// controller that starts and stops it.
    /// </summary>
    public static class ServerInitializer
    {
        public static IServerController InitializeServerController(Action<ContainerBuilder> registerTypes)
        {
            Log.Info("Initializing server controller");
            var builder = new ContainerBuilder();
            registerTypes(builder);
            var container = builder.Build();
            ServiceResolver.SetDefaultResolver(container);
            return new ServerController(container);
        }
    }
}
