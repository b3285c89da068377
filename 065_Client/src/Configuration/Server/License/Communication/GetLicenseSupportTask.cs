/*
 * Reads the LicenseSupport property of the server's licensing facade on a background task and
 * keeps the returned DTO in LicenseSupport.
 */
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using Telvonex.UI.Modules.Progress;
using WindowsClientApi.Video.Licensing;

namespace Client.Configuration.Server.License.Communication
{
    public class GetLicenseSupportTask : AsyncTask
    {
        /// <summary>
        /// Filled only by the worker; before it runs, or after a pending cancel, the property
        /// returns the field's default.
        /// </summary>
        private LicenseSupportDto licenseSupport;

        internal GetLicenseSupportTask(IRemoteServer remoteServer)
            : base(remoteServer)
        {
            IsCancelSupported = false;
        }

        public LicenseSupportDto LicenseSupport
        {
            get { return licenseSupport; }
        }



        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            using (IServiceHelper<ILicensingFacade> service = RemoteServer.GetFacade<ILicensingFacade>())
            {
                // Progress is posted once as 0 before the call; no later PostProgress call follows
                // in this task.
                PostProgress(0);

                if (IsCancelPending == false)
                {
                    licenseSupport = service.Service.LicenseSupport;

                    return new AsyncTaskCompletedEventArgs(null, false, this);
                }

                return new AsyncTaskCompletedEventArgs(null, true, this);
            }
        }
    }
}
