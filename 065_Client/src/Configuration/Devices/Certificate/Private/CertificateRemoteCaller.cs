using System;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Modules.Progress;
using Telvonex.UI.Mvvm;
using Client.Common.TaskProgress;
using Client.Properties;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Certificate;
#pragma warning disable SA1649 // File name must match first type name

namespace Client.Configuration.Devices.Certificate.Private
{
    /// <summary>
    ///     The class that is responsible to call certificate facade in server
    /// </summary>
    internal class CertificateRemoteCaller : ICertificateRemoteCaller
    {
        #region Constructor

        /// <summary>
        ///     Initializes a new instance of the <see cref="CertificateRemoteCaller" /> class.
        /// </summary>
        /// <param name="taskProgressService">Operation task service.</param>
        /// <param name="certificateFacadeCaller">Certificate facade caller</param>
        public CertificateRemoteCaller(
            ITaskProgressService taskProgressService,
            Telvonex.ClientCommunication.RemoteAsync.IRemoteCaller<ICertificateFacade> certificateFacadeCaller)
        {
            this.taskProgressService = taskProgressService;
            this.certificateFacadeCaller = certificateFacadeCaller;
        }

        #endregion

        #region Public methods

        /// <summary>
        ///     Trust the certificate.
        /// </summary>
        /// <param name="owner">View model.</param>
        /// <param name="deviceId">Id of the device.</param>
        /// <returns>
        ///     The result of the certificate update.
        /// </returns>
        public UpdateCertificateResult TrustCertificate(IViewModelBase owner, IdDto deviceId)
        {
            // The device id carries the server the request is routed to, so it must be present
            // before any dialog is shown.
            Parameter.RequiresNotNull(deviceId);
            TaskProgressOptions options = new TaskProgressOptions(
                Resources.TrustCertificate_Title,
                Resources.TrustCertificate_Updating,
                Resources.TrustCertificate_Failed);

            // Blocks until the server answers, with the progress dialog open; a failure there
            // surfaces with the TrustCertificate_Failed text.
            UpdateCertificateResultDto resultDto = taskProgressService.GetRemoteResultWhileShowingProgress(
                owner,
                deviceId.ServerId,
                options,
                facade => facade.TrustCertificateAsync(deviceId));

            // Only the device id and result code are copied into the client-side result; the DTO
            // itself is not returned.
            return new UpdateCertificateResult(resultDto.DeviceId, resultDto.Result);
        }

        /// <summary>
        /// Start a certificate repair job.
        /// </summary>
        /// <param name="owner">View model owner.</param>
        /// <param name="deviceId">Id of device.</param>
        /// <returns>
        /// A task.
        /// Exception from the Task:
        /// Any service or communication exceptions.
        /// </returns>
        public async Task StartRepairCertificateAsync(IViewModelBase owner, IdDto deviceId)
        {
            Parameter.RequiresNotNull(deviceId);

            TaskProgressOptions options = new TaskProgressOptions(
                Resources.CertificateRepairDialog_Title,
                Resources.CertificateRepairDialog_Description,
                Resources.CertificateRepairDialog_Failed);

            // The task is created and routed to the device's own server before the progress dialog
            // is shown, so the dialog tracks this exact call.
            var task = certificateFacadeCaller.CallAsync(facade => facade.StartCertificateRepairJobAsync(deviceId, System.Threading.CancellationToken.None))
                .OnServer(deviceId.ServerId);
            // The faker gives the dialog moving progress because the repair call reports none of
            // its own.
            taskProgressService.ShowProgress(owner, task, options, new UncertainProgressFaker());
            // Awaiting after ShowProgress lets service or communication exceptions reach the
            // caller as well as the dialog.
            await task.ConfigureAwait(false);
        }

        /// <summary>
        /// Start a certificate repair job.
        /// </summary>
        /// <param name="owner">View model owner.</param>
        /// <param name="deviceId">Id of device.</param>
        /// <param name="userName">User name.</param>
        /// <param name="password">Password.</param>
        /// <returns>
        /// A task.
        /// Exception from the Task:
        /// Any service or communication exceptions.
        /// </returns>
        public async Task StartRepairCertificateAsync(IViewModelBase owner, IdDto deviceId, string userName, string password)
        {
            Parameter.RequiresNotNull(deviceId);
            // User name and password are forwarded to the server as given, so neither may be null;
            // empty strings pass this check.
            Parameter.RequiresNotNull(userName);
            Parameter.RequiresNotNull(password);

            TaskProgressOptions options = new TaskProgressOptions(
                Resources.CertificateRepairDialog_Title,
                Resources.CertificateRepairDialog_Description,
                Resources.CertificateRepairDialog_Failed);

            // Same routing and progress pattern as the overload without credentials; only the
            // facade call differs.
            var task = certificateFacadeCaller.CallAsync(facade => facade.StartCertificateRepairJobAsync(deviceId, userName, password))
                .OnServer(deviceId.ServerId);
            taskProgressService.ShowProgress(owner, task, options, new UncertainProgressFaker());
            await task.ConfigureAwait(false);
        }

        /// <summary>
        ///     Get the untrusted certificate.
        /// </summary>
        /// <param name="owner">View model.</param>
        /// <param name="deviceId">Id of the device.</param>
        /// <returns>
        ///     The untrusted certificate of the device.
        /// </returns>
        public X509Certificate GetUntrustedCertificate(IViewModelBase owner, IdDto deviceId)
        {
            Parameter.RequiresNotNull(deviceId);
            // An empty server id would give the call no server to route to, so it is rejected here
            // rather than on the remote side.
            Parameter.Requires(deviceId.ServerId != Guid.Empty);

            TaskProgressOptions options = new TaskProgressOptions(
                Resources.GetCertificate_Title,
                Resources.GetCertificate_RetrievingCertificate,
                Resources.GetCertificate_Failed);

            CertificateDto result = taskProgressService.GetRemoteResultWhileShowingProgress(
                owner,
                deviceId.ServerId,
                options,
                facade => facade.GetUnknownCertificateAsync(deviceId));

            // A null result is passed back as null instead of building a certificate from no data.
            if (result == null)
            {
                return null;
            }

            // The raw bytes from the server become the certificate; no trust check is made on the
            // client.
            return new X509Certificate(result.RawCertificate);
        }

        /// <summary>
        ///     Get the trusted or untrusted certificate.
        /// </summary>
        /// <param name="owner">View model.</param>
        /// <param name="deviceId">Id of the device.</param>
        /// <returns>
        ///     The  certificate of the device.
        /// </returns>
        public X509Certificate GetCertificate(IViewModelBase owner, IdDto deviceId)
        {
            Parameter.RequiresNotNull(deviceId);
            Parameter.Requires(deviceId.ServerId != Guid.Empty);

            TaskProgressOptions options = new TaskProgressOptions(
                Resources.GetCertificate_Title,
                Resources.GetCertificate_RetrievingCertificate,
                Resources.GetCertificate_Failed);

            // Calls GetCertificate, which may return either a trusted or an untrusted certificate,
            // unlike GetUnknownCertificateAsync above.
            CertificateDto result = taskProgressService.GetRemoteResultWhileShowingProgress(
                owner,
                deviceId.ServerId,
                options,
                facade => facade.GetCertificate(deviceId));

            if (result == null)
            {
                return null;
            }

            return new X509Certificate(result.RawCertificate);
        }

        #endregion


        #region Private fields

        private readonly ITaskProgressService taskProgressService;
        private readonly Telvonex.ClientCommunication.RemoteAsync.IRemoteCaller<ICertificateFacade> certificateFacadeCaller;

        #endregion
    }
}
