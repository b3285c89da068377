/*
 * Extends the logged-in user permission fetch so it also reads the server's license status. The
 * base worker runs first and fills the principal identity. A separate licensing facade then
 * supplies LicenseStatus.
 */
using Telvonex.ClientCommunication.Connection;
using Telvonex.Core.Logging;
using Telvonex.UI.Modules.Progress;
using WindowsClientApi.Common.UserHandling;
using WindowsClientApi.Video.Licensing;

namespace Client.Configuration.Server.UserPermission.Communication
{
    public class GetLoggedInAcsUserPermissionsTask : GetLoggedInUserPermissionsTask
    {
        public GetLoggedInAcsUserPermissionsTask(IRemoteServer remoteServer) : base(remoteServer)
        {
        }

        public LicenseStatusDto LicenseStatus { get; private set; }

        /// <summary>
        /// If the base step reports cancellation, the result is returned as cancelled without
        /// calling the licensing facade. Otherwise the completion arguments carry a null result,
        /// and callers read LicenseStatus and the inherited PrincipalIdentityResult.
        /// </summary>
        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            Log.Debug("Start of task");

            var baseResult = base.AsyncTaskWorker();
            if (baseResult.Cancelled)
            {
                Log.Debug("Task was cancelled");
                return new AsyncTaskCompletedEventArgs(null, true, this);
            }

            // The facade is disposed when the using block ends, on the normal path and on the
            // cancelled path.
            using (var remoteClient = RemoteServer.GetFacade<ILicensingFacade>())
            {
                LicenseStatus = remoteClient.Service.LicenseStatus;

                if (!IsCancelPending)
                {
                    Log.Debug("End of task");
                    return new AsyncTaskCompletedEventArgs(null, false, this);
                }
            }
            Log.Debug("Task was cancelled");
            return new AsyncTaskCompletedEventArgs(null, true, this);
        }
    }
}
