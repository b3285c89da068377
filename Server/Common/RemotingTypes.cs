using Telvonex.DependencyInjection;
using Server.Video.Recording.Private.Adapters.Facades.RemoteApi;

namespace Server.Common
{
    /// <summary>
    /// Registrations of system server mode (DevelopmentFeatures.IsSystemServer or the argument SystemServer): the
    /// status facade, otherwise only served on the IPC channel, is also taken from the container.
    /// </summary>
    public static class RemotingTypes
    {
        public static void Register(ContainerBuilder builder)
        {
            builder.RegisterAsSingleInstance<StatusIpcFacade>();
        }
    }
}
