/*
 * Asks the server's licensing facade to start demo mode, on a background task, and keeps the
 * outcome in AddingResult. No input is needed; the worker makes the call once, unless a cancel is
 * already pending.
 */
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using Telvonex.UI.Modules.Progress;
using WindowsClientApi.Video.Licensing;

namespace Client.Configuration.Server.License.Communication
{
    public class StartDemoModeTask : AsyncTask
    {
        /// <summary>
        /// Defaults to KeyLicenseFailure, so a call that was skipped or has not yet finished reads
        /// as failure.
        /// </summary>
        private KeyLicenseOperationOutcomeDto addingResult = KeyLicenseOperationOutcomeDto.KeyLicenseFailure;

        internal StartDemoModeTask(IRemoteServer remoteServer)
            : base(remoteServer)
        {
            IsCancelSupported = false;
        }

        public KeyLicenseOperationOutcomeDto AddingResult
        {
            get { return addingResult; }
        }



        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            using (IServiceHelper<ILicensingFacade> service = RemoteServer.GetFacade<ILicensingFacade>())
            {
                PostProgress(0);

                // When a cancel is pending, the server is not asked at all and the failure default
                // remains.
                if (IsCancelPending == false)
                {
                    addingResult = service.Service.StartDemoMode();

                    return new AsyncTaskCompletedEventArgs(null, false, this);
                }
                return new AsyncTaskCompletedEventArgs(null, true, this);
            }
        }
    }
}
