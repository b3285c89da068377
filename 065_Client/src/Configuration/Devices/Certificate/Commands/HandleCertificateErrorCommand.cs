/*
 * Command that takes a device row and shows a certificate error dialog. The dialog compares the
 * certificate registered for the device with the untrusted one the device presents. Execute starts
 * ExecuteAsync, which first fetches the registered certificate under a progress indicator. If that
 * lookup returns nothing, the command stops after logging an error. Otherwise it fetches the
 * untrusted certificate the same way, unless isMissingHttps is set. It then wraps each certificate
 * found in a CertificateControlViewModel and opens the dialog.
 */
namespace Client.Configuration.Devices.Certificate.Commands
{
    using System;
    using System.Security.Cryptography.X509Certificates;
    using System.Threading.Tasks;

    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Mvvm;

    using Client.Configuration.Devices.AddEditDevices.Commands;
    using Client.Configuration.Devices.Certificate.Commands;
    using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
    using Client.Properties;
    using Telvonex.ClientCommunication.Prism;
    using WindowsClientApi.Common;
    using WindowsClientApi.DeviceHandling.Devices;

    public class HandleCertificateErrorCommand : CommandBase
    {
        private readonly WindowsClientApi.DeviceHandling.Certificate.ICertificateFacade certificateFacade;
        private readonly IProgressService progressService;
        private readonly Func<DeviceViewModel, ICertificateErrorDialogViewModel> certificateErrorViewModelProvider;
        /// <summary>
        /// When true, the untrusted-certificate lookup is skipped and the dialog gets only the
        /// registered certificate.
        /// </summary>
        private readonly bool isMissingHttps;

        /// <summary>
        /// Resolves every dependency from ServiceLocator and forwards to the internal constructor,
        /// which takes them as arguments.
        /// </summary>
        public HandleCertificateErrorCommand(
            ViewModelBase owner,
            bool isMissingHttps = false)
            : this(
            owner,
            ServiceLocator.Get<WindowsClientApi.DeviceHandling.Certificate.ICertificateFacade>(),
            ServiceLocator.Get<IProgressService>(),
            ServiceLocator.Get<Func<DeviceViewModel, ICertificateErrorDialogViewModel>>(),
            ServiceLocator.Get<IViewService>(), 
            isMissingHttps)
        {
        }

        internal HandleCertificateErrorCommand(
            ViewModelBase owner,
            WindowsClientApi.DeviceHandling.Certificate.ICertificateFacade certificateFacade,
            IProgressService progressService,
            Func<DeviceViewModel, ICertificateErrorDialogViewModel> certificateErrorViewModelProvider,
            IViewService viewService,
            bool isMissingHttps = false)
            : base(viewService, owner)
        {
            this.certificateFacade = certificateFacade;
            this.progressService = progressService;
            this.certificateErrorViewModelProvider = certificateErrorViewModelProvider;
            this.isMissingHttps = isMissingHttps;
        }

        public override bool CanExecute(object parameter)
        {
            // A null parameter passes the cast and yields false, while an object of another type
            // makes the cast throw InvalidCastException.
            var model = (DeviceViewModel)parameter;

            return model != null && model.NetworkStatus != NetworkStatus.Dead;
        }

        public override void Execute(object parameter)
        {
            // Execute cannot be awaited, so the returned task is passed to FailOnFaulted instead.
            this.ExecuteAsync(parameter).FailOnFaulted();
        }

        internal async Task ExecuteAsync(object parameter)
        {
            Log.Info("ControlEvent - Handle certificate error.");

            // CanExecute is not checked again here, so the parameter must be a non-null
            // DeviceViewModel.
            var model = (DeviceViewModel)parameter;
            // The dialog view model is created before any lookup, so it is built even when the
            // dialog is never shown.
            var viewModel = certificateErrorViewModelProvider(model);

            var certificate = await this.GetCertificateAsync(Owner, model.DeviceId);

            // A missing registered certificate ends the command with only a log entry and no
            // dialog.
            if (certificate == null)
            {
                Log.Error("Registered certificate for device {0} not found", model.AddressAndPort);
                return;
            }

            viewModel.RegisteredCertificateViewModel = new CertificateControlViewModel(certificate);

            if (!this.isMissingHttps)
            {
                var unknownCertificate = await this.GetUntrustedCertificateAsync(Owner, model.DeviceId);

                // A null result leaves UnknownCertificateViewModel unset, and the dialog still
                // opens with the registered certificate only.
                if (unknownCertificate != null)
                {
                    viewModel.UnknownCertificateViewModel = new CertificateControlViewModel(unknownCertificate);
                }
            }
            
            ViewService.ShowDialog<CertificateErrorDialog>(Owner, viewModel);
        }

        /// <summary>
        /// Requires a non-null deviceId whose ServerId is not Guid.Empty. The facade call runs
        /// inside ShowProgressAsync, which passes in a progress model and a cancellation token.
        /// </summary>
        private Task<X509Certificate> GetCertificateAsync(IViewModelBase owner, IdDto deviceId)
        {
            Parameter.RequiresNotNull(deviceId);
            Parameter.Requires(deviceId.ServerId != Guid.Empty);

            return progressService.ShowProgressAsync(
                owner,
                async (model, ct) =>
                {
                    model.Title = Resources.GetCertificate_Title;
                    model.Message = Resources.GetCertificate_RetrievingCertificate;
                    // Attaches the failure text to Exception, the base type of all exceptions.
                    model.AddErrorMessage<Exception>(Resources.GetCertificate_Failed);

                    var certificate = await this.certificateFacade.GetCertificateAsync(
                                          deviceId,
                                          ct);

                    // The facade result's raw bytes are wrapped in a new X509Certificate, and a
                    // null result stays null so ExecuteAsync can branch on it.
                    return certificate == null ? null : new X509Certificate(certificate.RawCertificate);
                });
        }

        /// <summary>
        /// Same steps and progress texts as GetCertificateAsync, but it asks the facade for the
        /// device's unknown certificate.
        /// </summary>
        private Task<X509Certificate> GetUntrustedCertificateAsync(IViewModelBase owner, IdDto deviceId)
        {
            Parameter.RequiresNotNull(deviceId);
            Parameter.Requires(deviceId.ServerId != Guid.Empty);

            return progressService.ShowProgressAsync(
                owner,
                async (model, ct) =>
                {
                    model.Title = Resources.GetCertificate_Title;
                    model.Message = Resources.GetCertificate_RetrievingCertificate;
                    model.AddErrorMessage<Exception>(Resources.GetCertificate_Failed);

                    var certificate = await this.certificateFacade.GetUnknownCertificateAsync(
                                          deviceId,
                                          ct);

                    return certificate == null ? null : new X509Certificate(certificate.RawCertificate);
                });
        }
    }
}
