/*
 * Asks the server's licensing facade to run StartOneMode, on a background task, and keeps the
 * outcome in AddingResult. There are no inputs; the worker makes the call once, unless a cancel is
 * already pending.
 */
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using Telvonex.UI.Modules.Progress;
using WindowsClientApi.Video.Licensing;

namespace Client.Configuration.Server.License.Communication
{
    public class StartOneModeTask : AsyncTask
    {
        /// <summary>
        /// Defaults to KeyLicenseFailure, so a skipped or unfinished call reads as failure rather
        /// than as an unset value.
        /// </summary>
        private KeyLicenseOperationOutcomeDto addingResult = KeyLicenseOperationOutcomeDto.KeyLicenseFailure;

        internal StartOneModeTask(IRemoteServer remoteServer)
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

                if (IsCancelPending == false)
                {
                    // The worker makes only this one remote call; the outcome is stored before
                    // completion is reported.
                    addingResult = service.Service.StartOneMode();

                    return new AsyncTaskCompletedEventArgs(null, false, this);
                }
                return new AsyncTaskCompletedEventArgs(null, true, this);
            }
        }
    }
}
