/*
 * Implements IButtonService by creating a new FindAllButtonsTask for the remote server held by the
 * base class on each call.
 */
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using Client.Configuration.Rules.ButtonHandling;


namespace Client.Configuration.Rules.ButtonHandling.Private
{
    public class FindActionButtonService : ServiceBase, IButtonService
    {
        public FindActionButtonService(IRemoteServer remoteServer)
            : base(remoteServer)
        {
        }

        public FindAllButtonsTask CreateFindAllButtonsTask()
        {
            return new FindAllButtonsTask(this.RemoteServer);
        }
    }
}
