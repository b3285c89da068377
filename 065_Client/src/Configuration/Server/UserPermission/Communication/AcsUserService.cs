/*
 * Extends the user service with a factory for the task that fetches the logged-in user's Acs
 * permissions. The task is built on the same remote server the base class holds.
 */
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using Telvonex.ClientCommunication.Prism;

namespace Client.Configuration.Server.UserPermission.Communication
{
    public class AcsUserService : UserService
    {
        public AcsUserService(IRemoteServer remoteServer, IEventMessenger eventMessenger) : base(remoteServer, eventMessenger)
        {}

        public GetLoggedInAcsUserPermissionsTask GetGetLoggedInAcsUserPermissionsTask()
        {
            return new GetLoggedInAcsUserPermissionsTask(RemoteServer);
        }
    }
}
