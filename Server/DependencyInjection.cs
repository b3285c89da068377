using Telvonex.DependencyInjection;
using Server.Common;
using Server.Common.Private;

namespace Server
{
    /// <summary>
    /// Registrations of the server core that the assembly scan does not make.
    /// </summary>
    public static class DependencyInjection
    {
        public static void RegisterTypes(ContainerBuilder builder)
        {
            // Startup events go to the log unless the program registers its own publisher after this.
            builder.RegisterAsSingleInstance<IServerStartupEventPublisher>(new LogStartupEventPublisher());
        }
    }
}
