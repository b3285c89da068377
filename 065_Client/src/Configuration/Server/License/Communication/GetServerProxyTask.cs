/*
 * Reads the ServerProxy property of the server's licensing facade on a background task and exposes
 * the returned ProxyConfigurationDto through ServerProxy.
 */
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using Telvonex.UI.Modules.Progress;
using WindowsClientApi.Video.Licensing;

namespace Client.Configuration.Server.License.Communication
{
    public class GetServerProxyTask : AsyncTask
    {
        /// <summary>
        /// Holds the default until the worker has run; a pending cancel skips the read and leaves
        /// it unchanged.
        /// </summary>
        private ProxyConfigurationDto serverProxy;

        internal GetServerProxyTask(IRemoteServer remoteServer)
            : base(remoteServer)
        {
            IsCancelSupported = false;
        }

        public ProxyConfigurationDto ServerProxy
        {
            get { return serverProxy; }
        }



        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            // The facade helper is disposed on leaving the block, whichever of the two results is
            // returned.
            using (IServiceHelper<ILicensingFacade> service = RemoteServer.GetFacade<ILicensingFacade>())
            {
                PostProgress(0);

                if (IsCancelPending == false)
                {
                    serverProxy = service.Service.ServerProxy;

                    return new AsyncTaskCompletedEventArgs(null, false, this);
                }
                return new AsyncTaskCompletedEventArgs(null, true, this);
            }
        }
    }
}
