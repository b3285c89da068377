/*
 * Asks the server whether a Telvonex identity is stored and keeps the answer in
 * HasTelvonexIdentity.
 */
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using Telvonex.UI.Modules.Progress;
using WindowsClientApi.Common.SystemSettings;

namespace Client.Configuration.Application.MyTelvonex.Private
{
    public class HasTelvonexIdentityTask : AsyncTask
    {
        internal HasTelvonexIdentityTask(IRemoteServer remoteServer) : base(remoteServer)
        {
        }

        public bool HasTelvonexIdentity { get; private set; }

        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            using (var remoteHelper = RemoteServer.GetFacade<ISystemSettingsFacade>())
            {
                PostProgress(0);
                // The flag is read while the system settings facade is open. The using block
                // disposes the facade before completion is reported, and no cancellation check is
                // made.
                HasTelvonexIdentity = remoteHelper.Service.HasTelvonexIdentity;
            }

            return new AsyncTaskCompletedEventArgs(null, false, this);
        }
    }
}
