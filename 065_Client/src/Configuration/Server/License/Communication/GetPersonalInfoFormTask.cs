/*
 * Reads the PersonalInfoForm property of the server's licensing facade on a background task and
 * exposes the returned LicenseFormInfoDto through PersonalInfoForm.
 */
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using Telvonex.UI.Modules.Progress;
using WindowsClientApi.Video.Licensing;

namespace Client.Configuration.Server.License.Communication
{
    public class GetPersonalInfoFormTask : AsyncTask
    {
        /// <summary>
        /// Left at its default until the worker reads it; a pending cancel skips the read and
        /// leaves the default in place.
        /// </summary>
        private LicenseFormInfoDto personalInfoForm;

        internal GetPersonalInfoFormTask(IRemoteServer remoteServer)
            : base(remoteServer)
        {
            IsCancelSupported = false;
        }

        public LicenseFormInfoDto PersonalInfoForm
        {
            get { return personalInfoForm; }
        }



        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            using (IServiceHelper<ILicensingFacade> service = RemoteServer.GetFacade<ILicensingFacade>())
            {
                PostProgress(0);

                // Checked once, before the remote read, so a cancel requested after this point
                // does not stop the read.
                if (IsCancelPending == false)
                {
                    personalInfoForm = service.Service.PersonalInfoForm;

                    return new AsyncTaskCompletedEventArgs(null, false, this);
                }
                return new AsyncTaskCompletedEventArgs(null, true, this);
            }
        }
    }
}
