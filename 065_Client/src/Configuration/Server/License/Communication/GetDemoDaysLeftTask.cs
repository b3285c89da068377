/*
 * Reads the number of demo days left from the server's licensing facade on a background task and
 * exposes it through DemoDaysLeft.
 */
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using Telvonex.UI.Modules.Progress;
using WindowsClientApi.Video.Licensing;

namespace Client.Configuration.Server.License.Communication
{
    public class GetDemoDaysLeftTask : AsyncTask
    {
        /// <summary>
        /// An int, so it reads 0 both before the worker has run and when a pending cancel skipped
        /// the read; a caller cannot tell that apart from a real answer of 0.
        /// </summary>
        private int demoDaysleft;

        internal GetDemoDaysLeftTask(IRemoteServer remoteServer)
            : base(remoteServer)
        {
            // Cancel support is switched off, yet the worker still checks IsCancelPending once
            // before calling the server.
            IsCancelSupported = false;
        }

        public int DemoDaysLeft
        {
            get { return demoDaysleft; }
        }



        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            using (IServiceHelper<ILicensingFacade> service = RemoteServer.GetFacade<ILicensingFacade>())
            {
                PostProgress(0);

                if (IsCancelPending == false)
                {
                    demoDaysleft = service.Service.DemoDaysLeft;

                    return new AsyncTaskCompletedEventArgs(null, false, this);
                }
                return new AsyncTaskCompletedEventArgs(null, true, this);
            }
        }
    }
}
