/*
 * Fetches the DemoEndDateUtc value from the server's licensing facade on a background task and
 * exposes it unchanged through DemoEndDateUtc.
 */
using System;
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using Telvonex.UI.Modules.Progress;
using WindowsClientApi.Video.Licensing;

namespace Client.Configuration.Server.License.Communication
{
    public class GetDemoEndDateUtcTask : AsyncTask
    {
        /// <summary>
        /// Stays at default(DateTime), which is DateTime.MinValue, until the worker has read it,
        /// and also when a pending cancel skipped the read.
        /// </summary>
        private DateTime demoEndDateUtc;

        internal GetDemoEndDateUtcTask(IRemoteServer remoteServer)
            : base(remoteServer)
        {
            IsCancelSupported = false;
        }

        public DateTime DemoEndDateUtc
        {
            get { return demoEndDateUtc; }
        }



        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            using (IServiceHelper<ILicensingFacade> service = RemoteServer.GetFacade<ILicensingFacade>())
            {
                PostProgress(0);

                if (IsCancelPending == false)
                {
                    // Stored exactly as the facade returns it; nothing here converts it to local
                    // time.
                    demoEndDateUtc = service.Service.DemoEndDateUtc;

                    return new AsyncTaskCompletedEventArgs(null, false, this);
                }
                return new AsyncTaskCompletedEventArgs(null, true, this);
            }
        }
    }
}
