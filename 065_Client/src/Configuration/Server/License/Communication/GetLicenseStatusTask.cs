/*
 * Reads the LicenseStatus property of the server's licensing facade on a background task and keeps
 * the returned DTO for the caller.
 */
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using Telvonex.UI.Modules.Progress;
using WindowsClientApi.Video.Licensing;

namespace Client.Configuration.Server.License.Communication
{
    public class GetLicenseStatusTask : AsyncTask
    {
        /// <summary>
        /// Holds its default until the worker has run; a pending cancel leaves it there because the
        /// read is skipped.
        /// </summary>
        private LicenseStatusDto licenseStatusDto;

        internal GetLicenseStatusTask(IRemoteServer remoteServer)
            : base(remoteServer)
        {
            IsCancelSupported = false;
        }

        public LicenseStatusDto LicenseStatusDto
        {
            get { return licenseStatusDto; }
        }



        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            using (IServiceHelper<ILicensingFacade> service = RemoteServer.GetFacade<ILicensingFacade>())
            {
                PostProgress(0);

                // The second argument of the completion args mirrors this check: false after a
                // real read, true when the read was skipped.
                if (IsCancelPending == false)
                {
                    licenseStatusDto = service.Service.LicenseStatus;

                    return new AsyncTaskCompletedEventArgs(null, false, this);
                }
                return new AsyncTaskCompletedEventArgs(null, true, this);
            }
        }
    }
}
