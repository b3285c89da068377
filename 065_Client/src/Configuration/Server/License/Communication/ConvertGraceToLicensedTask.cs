/*
 * Sends a license key and an access code to the server's licensing facade to convert a grace
 * license, on a background task. Both strings are checked for null up front. The worker makes one
 * remote call unless a cancel is pending, and AddingResult reports the outcome.
 */
using System;
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using Telvonex.UI.Modules.Progress;
using WindowsClientApi.Video.Licensing;

namespace Client.Configuration.Server.License.Communication
{
    public class ConvertGraceToLicensedTask : AsyncTask
    {
        private string licenseKey;
        private string accessCode;
        /// <summary>
        /// Starts as KeyLicenseFailure, so reading AddingResult before the worker ran, or after a
        /// pending cancel skipped the call, reports failure rather than an unset value.
        /// </summary>
        private KeyLicenseOperationOutcomeDto addingResult = KeyLicenseOperationOutcomeDto.KeyLicenseFailure;

        internal ConvertGraceToLicensedTask(IRemoteServer remoteServer, string licenseKey, string accessCode)
            : base(remoteServer)
        {
            // The null checks run in the constructor, so a bad argument fails when the task is
            // created rather than inside the worker.
            if (licenseKey == null)
            {
                throw new ArgumentNullException("licenseKey");
            }

            if (accessCode == null)
            {
                throw new ArgumentNullException("accessCode");
            }

            this.licenseKey = licenseKey;
            this.accessCode = accessCode;

            IsCancelSupported = false;
        }

        public KeyLicenseOperationOutcomeDto AddingResult
        {
            get { return addingResult; }
        }



        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            // The facade helper is disposed when the worker leaves this block, on either return
            // path and also if the remote call throws.
            using (IServiceHelper<ILicensingFacade> service = RemoteServer.GetFacade<ILicensingFacade>())
            {
                PostProgress(0);

                if (IsCancelPending == false)
                {
                    addingResult = service.Service.ConvertGraceToLicensed(licenseKey, accessCode);

                    return new AsyncTaskCompletedEventArgs(null, false, this);
                }
                return new AsyncTaskCompletedEventArgs(null, true, this);
            }
        }
    }
}
