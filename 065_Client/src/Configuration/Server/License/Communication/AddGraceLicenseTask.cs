/*
 * Asks the server's licensing facade to add a grace license for one key, on a background task, and
 * keeps what the server returns. The constructor stores the key. The worker opens the facade,
 * posts zero progress and calls AddGraceLicense unless a cancel is already pending. AddingResult
 * then exposes the answer.
 */
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using Telvonex.UI.Modules.Progress;
using WindowsClientApi.Video.Licensing;

namespace Client.Configuration.Server.License.Communication
{
    public class AddGraceLicenseTask : AsyncTask
    {
        private string licenseKey;
        /// <summary>
        /// Keeps its default value until the worker has made the call, and also when a pending
        /// cancel skipped it.
        /// </summary>
        private AddGraceLicenseResultDto addingResult;

        internal AddGraceLicenseTask(IRemoteServer remoteServer, string licenseKey)
            : base(remoteServer)
        {
            this.licenseKey = licenseKey;

            IsCancelSupported = false;
        }

        // Output
        public AddGraceLicenseResultDto AddingResult
        {
            get { return addingResult; }
        }




        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            using (IServiceHelper<ILicensingFacade> service = RemoteServer.GetFacade<ILicensingFacade>())
            {
                PostProgress(0);

                // The cancel check comes before the remote call, so a cancel requested by now
                // avoids the server round trip entirely.
                if (IsCancelPending == false)
                {
                    addingResult = service.Service.AddGraceLicense(licenseKey);
                                    

                    return new AsyncTaskCompletedEventArgs(null, false, this);
                }
                return new AsyncTaskCompletedEventArgs(null, true, this);
            }
        }

    }
}
