/*
 * Wraps single reads and writes on the system settings facade. Each method opens the facade for
 * the given server, gets or sets one property on its service, and disposes the facade through
 * using before returning. The identity and user getters are what GetTelvonexIdentityTask and
 * GetTelvonexUserTask call on their workers.
 */
using Telvonex.ClientCommunication.Connection;
using WindowsClientApi.Common.SystemSettings;

namespace Client.Configuration.Application.MyTelvonex
{
    internal static class TelvonexIdentityHelper
    {
        internal static TelvonexIdentityDto GetTelvonexIdentity(IRemoteServer remoteServer)
        {
            using (var remoteHelper = remoteServer.GetFacade<ISystemSettingsFacade>())
            {
                return remoteHelper.Service.TelvonexIdentity;
            }
        }

        internal static TelvonexUserDto GetTelvonexUser(IRemoteServer remoteServer)
        {
            using (var remoteHelper = remoteServer.GetFacade<ISystemSettingsFacade>())
            {
                return remoteHelper.Service.TelvonexUser;
            }
        }

        internal static void SetTelvonexIdentity(IRemoteServer remoteServer, TelvonexIdentityDto identity)
        {
            using (var remoteHelper = remoteServer.GetFacade<ISystemSettingsFacade>())
            {
                remoteHelper.Service.TelvonexIdentity = identity;
            }
        }
    }
}
