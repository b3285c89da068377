/*
 * A command that, for one device, fetches the registered HTTPS certificate and, unless it was
 * created for the missing-HTTPS case, the unknown certificate as well, then shows both in a
 * certificate error dialog. The public constructor takes its services from the service locator.
 * The internal one accepts them directly. Each fetch runs inside a progress display, and if there
 * is no registered certificate the dialog is skipped and the problem is logged.
 */
namespace Client.Management.Certificates.Https.Commands
{
    using System;
    using System.Security.Cryptography.X509Certificates;
    using System.Threading.Tasks;

    using Telvonex.ClientCommunication.Prism;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Mvvm;

    using Client.Configuration.Devices.AddEditDevices.Commands;
    using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;

    using WindowsClientApi.Common;
    using WindowsClientApi.DeviceHandling.Certificates.Https;

    using RelayCommand = Telvonex.UI.Mvvm.RelayCommand;

    public class HandleCertificateErrorCommand : CommandBase
    {
        private readonly IHttpsCertificateFacade certificateFacade;
        private readonly IProgressService progressService;
        private readonly Func<DeviceViewModel, ICertificateErrorDialogViewModel> certificateErrorViewModelProvider;
        /// <summary>
        /// When true, only the registered certificate is loaded and the unknown-certificate slot of
        /// the dialog is left empty.
        /// </summary>
        private readonly bool isMissingHttps;

        public HandleCertificateErrorCommand(
            ViewModelBase owner,
            bool isMissingHttps = false)
            : this(
                  owner,
                  ServiceLocator.Get<IHttpsCertificateFacade>(),
                  ServiceLocator.Get<IProgressService>(),
                  ServiceLocator.Get<Func<DeviceViewModel, ICertificateErrorDialogViewModel>>(),
                  ServiceLocator.Get<IViewService>(),
                  isMissingHttps)
        {
        }

        internal HandleCertificateErrorCommand(
            ViewModelBase owner,
            IHttpsCertificateFacade certificateFacade,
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
            // A null parameter gives false. Any parameter that is not a DeviceViewModel makes the
            // direct cast throw.
            DeviceViewModel device = (DeviceViewModel)parameter;

            return device != null && device.NetworkStatus != WindowsClientApi.DeviceHandling.Devices.NetworkStatus.Unsupported;
        }

        public override void Execute(object parameter)
        {
            // ExecuteAsync is started without being awaited, and its task is handed to
            // FailOnFaulted.
            ExecuteAsync(parameter).FailOnFaulted();
        }

        internal async Task ExecuteAsync(object parameter)
        {
            Log.Info("ControlEvent - Handle certificate error.");

            DeviceViewModel device = (DeviceViewModel)parameter;

            // The dialog view model is created before the fetches so they can fill its certificate
            // slots. If the registered certificate is missing, it is simply never shown.
            ICertificateErrorDialogViewModel viewModel = certificateErrorViewModelProvider(device);

            X509Certificate registeredCertificate = await GetCertificateAsync(Owner, device.DeviceId);
            if (registeredCertificate == null)
            {
                Log.Error("Registered certificate for device {0} not found", device.AddressAndPort);
                return;
            }

            viewModel.RegisteredCertificateViewModel = new CertificateControlViewModel(registeredCertificate);

            if (!isMissingHttps)
            {
                // A null here, meaning the facade returned no unknown certificate, leaves
                // UnknownCertificateViewModel unset, and the dialog still opens with only the
                // registered certificate.
                X509Certificate unknownCertificate = await GetUntrustedCertificateAsync(Owner, device.DeviceId);
                if (unknownCertificate != null)
                {
                    viewModel.UnknownCertificateViewModel =
                        new CertificateControlViewModel(unknownCertificate);
                }
            }

            ViewService.ShowDialog<CertificateErrorDialog>(Owner, viewModel);
        }

        private Task<X509Certificate> GetCertificateAsync(IViewModelBase owner, IdDto deviceId)
        {
            // Both the device id and a non-empty server GUID are required before anything is shown
            // or requested.
            Parameter.RequiresNotNull(deviceId);
            Parameter.Requires(deviceId.ServerId != Guid.Empty);

            return progressService.ShowProgressAsync(
                owner,
                async (model, ct) =>
                {
                    model.Title = Properties.Resources.GetCertificate_Title;
                    model.Message = Properties.Resources.GetCertificate_RetrievingCertificate;
                    // Any exception inside the progress action is linked to the generic "get
                    // certificate failed" message.
                    model.AddErrorMessage<Exception>(Properties.Resources.GetCertificate_Failed);

                    HttpsCertificateDto dto = await certificateFacade.GetCertificateAsync(deviceId, ct);
                    // A missing result becomes null, which ExecuteAsync treats as "not found".
                    // Otherwise the raw bytes are turned into an X509Certificate.
                    return dto == null ? null : new X509Certificate(dto.RawCertificate);
                });
        }

        private Task<X509Certificate> GetUntrustedCertificateAsync(IViewModelBase owner, IdDto deviceId)
        {
            Parameter.RequiresNotNull(deviceId);
            Parameter.Requires(deviceId.ServerId != Guid.Empty);

            return progressService.ShowProgressAsync(
                owner,
                async (model, ct) =>
                {
                    model.Title = Properties.Resources.GetCertificate_Title;
                    model.Message = Properties.Resources.GetCertificate_RetrievingCertificate;
                    model.AddErrorMessage<Exception>(Properties.Resources.GetCertificate_Failed);

                    // Same as GetCertificateAsync apart from this call, which asks the facade for
                    // the device's unknown certificate instead of the registered one.
                    HttpsCertificateDto dto = await certificateFacade.GetUnknownCertificateAsync(deviceId, ct);
                    return dto == null ? null : new X509Certificate(dto.RawCertificate);
                });
        }
    }
}
