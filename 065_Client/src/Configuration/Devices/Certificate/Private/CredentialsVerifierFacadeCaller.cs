using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.RemoteAsync;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Modules.Progress;
using Telvonex.UI.Mvvm;
using Client.Properties;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.DeviceCredentials;

namespace Client.Configuration.Devices.Certificate.Private
{
    /// <summary>
    /// A class that caller the remote client.
    /// </summary>
    internal class CredentialsVerifierFacadeCaller : ICredentialsVerifierFacadeCaller
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CredentialsVerifierFacadeCaller" /> class.
        /// </summary>
        /// <param name="remoteCaller">The remote caller.</param>
        /// <param name="taskProgressService">The task progress service.</param>
        public CredentialsVerifierFacadeCaller(IRemoteCaller<ICredentialsVerifierFacade> remoteCaller, ITaskProgressService taskProgressService)
        {
            this.remoteCaller = remoteCaller;
            this.taskProgressService = taskProgressService;
        }
        #endregion

        #region Implementation of ICredentialsVerifierFacadeCaller

        /// <summary>
        /// Starts a task that returns true on success otherwise false.
        /// </summary>
        /// <param name="owner">The view model owner.</param>
        /// <param name="deviceId">Id of device.</param>
        /// <returns>
        /// A task.
        /// Exception from the Task:
        /// Any service or communication exceptions.
        /// </returns>
        public async Task<bool> AreCredentialsValidAsync(IViewModelBase owner, IdDto deviceId)
        {
            // The device id supplies the server id the check is routed to.
            Parameter.RequiresNotNull(deviceId);
            // Reuses the certificate repair dialog texts, so the user sees the credential check as
            // part of the repair flow.
            var options = new TaskProgressOptions(Resources.CertificateRepairDialog_Title, Resources.CertificateRepairDialog_Description, Resources.CertificateRepairDialog_Failed);
            // Passing CancellationToken.None means the check cannot be cancelled from the client
            // once started.
            Task<bool> task = remoteCaller.CallAsync(facade => facade.AreCredentialsValidAsync(deviceId, CancellationToken.None), CancellationToken.None).OnServer(deviceId.ServerId);
            // The progress dialog follows the same task that is awaited below, so both see the
            // same outcome.
            taskProgressService.ShowProgress(owner, task, options, new UncertainProgressFaker());
            // Service or communication exceptions propagate to the caller from this await.
            return await task.ConfigureAwait(false);
        }
        #endregion

        #region Private fields

        private readonly IRemoteCaller<ICredentialsVerifierFacade> remoteCaller;
        private readonly ITaskProgressService taskProgressService;

        #endregion
    }
}
