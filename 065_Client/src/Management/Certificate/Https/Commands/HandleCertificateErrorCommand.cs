/*
 * A command that takes a DeviceViewModel and opens the certificate error dialog for it. It fetches
 * the device's registered certificate under a progress dialog and stops, with only a log entry, if
 * there is none. Unless it was built for a missing-HTTPS case, it then fetches the untrusted
 * certificate the device presents. Both are wrapped in CertificateControlViewModel instances on a
 * dialog model from the injected factory. The public constructor resolves its dependencies from
 * the service locator, and the internal one takes them directly.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Configuration.Devices.AddEditDevices.Commands;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
using Client.Properties;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Certificate.Https;

namespace Client.Management.Certificate.Https.Commands
{
    public class HandleCertificateErrorCommand : CommandBase
    {
        private readonly IHttpsCertificateFacade certificateFacade;
        private readonly IProgressService progressService;
        private readonly Func<DeviceViewModel, ICertificateErrorDialogViewModel> certificateErrorViewModelProvider;
        private readonly bool isMissingHttps;

        public HandleCertificateErrorCommand(ViewModelBase owner, bool isMissingHttps = false)
            : this(owner, 
            Telvonex.ClientCommunication.Prism.ServiceLocator.Get<IHttpsCertificateFacade>(), 
            Telvonex.ClientCommunication.Prism.ServiceLocator.Get<IProgressService>(),
            Telvonex.ClientCommunication.Prism.ServiceLocator.Get<Func<DeviceViewModel, ICertificateErrorDialogViewModel>>(),
            Telvonex.ClientCommunication.Prism.ServiceLocator.Get<IViewService>(),
            isMissingHttps)
        {            
        }

        internal HandleCertificateErrorCommand(
            ViewModelBase owner,
            IHttpsCertificateFacade certificateFacade, 
            IProgressService progressService,
            Func<DeviceViewModel, ICertificateErrorDialogViewModel> certificateErrorViewModelProvider,
            IViewService viewService,
            bool isMissingHttps = false) : base(viewService, owner)
        {
            this.certificateFacade = certificateFacade;
            this.progressService = progressService;
            this.certificateErrorViewModelProvider = certificateErrorViewModelProvider;
            this.isMissingHttps = isMissingHttps;
        }

        /// <summary>
        /// Disabled for a null parameter and for devices whose status says the SSL certificate is
        /// corrupt. A parameter of any other type fails the cast and throws.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            DeviceViewModel deviceViewModel = (DeviceViewModel)parameter;
            return deviceViewModel != null && deviceViewModel.NetworkStatus != WindowsClientApi.DeviceHandling.Devices.NetworkStatus.TelvonexDeviceSSLCertificateCorrupt;
        }

        public override void Execute(object parameter)
        {
            // Execute does not await; the task's faults are handed to FailOnFaulted instead of
            // surfacing here.
            ExecuteAsync(parameter).FailOnFaulted();
        }

        internal async Task ExecuteAsync(object parameter)
        {
            Log.Info("ControlEvent - Handle certificate error.");

            DeviceViewModel device = (DeviceViewModel)parameter;

            // The dialog model is created before any fetch, so it is discarded if the registered
            // certificate turns out to be missing.
            ICertificateErrorDialogViewModel viewModel =
                this.certificateErrorViewModelProvider.Invoke(device);

            X509Certificate certificate = await GetCertificateAsync(Owner, device.DeviceId);
            if (certificate == null)
            {
                Log.Error("Registered certificate for device {0} not found", device.AddressAndPort);
                return;
            }

            viewModel.RegisteredCertificateViewModel = new CertificateControlViewModel(certificate);

            // With isMissingHttps set, the unknown certificate is never requested, so
            // UnknownCertificateViewModel stays null and the dialog uses its not-found title.
            if (!isMissingHttps)
            {
                certificate = await GetUntrustedCertificateAsync(Owner, device.DeviceId);
                // A null result just leaves the unknown certificate unset; the dialog is still
                // shown.
                if (certificate != null)
                {
                    viewModel.UnknownCertificateViewModel = new CertificateControlViewModel(certificate);
                }
            }

            this.ViewService.ShowDialog<CertificateErrorDialog>(Owner, viewModel);
        }

        /// <summary>
        /// Requires a non-null id with a non-empty ServerId, checked before any progress UI
        /// appears. The facade's DTO is turned into an X509Certificate from its raw bytes, and a
        /// null DTO yields null.
        /// </summary>
        private Task<X509Certificate> GetCertificateAsync(IViewModelBase owner, IdDto deviceId)
        {
            Parameter.RequiresNotNull(deviceId);
            Parameter.Requires(deviceId.ServerId != System.Guid.Empty);

            return this.progressService.ShowProgressAsync(owner, async (model, ct) =>
            {
                model.Title = Resources.GetCertificate_Title;
                model.Message = Resources.GetCertificate_RetrievingCertificate;
                model.AddErrorMessage<Exception>(Resources.GetCertificate_Failed);

                HttpsCertificateDto certificateDto = await this.certificateFacade.GetCertificateAsync(deviceId, ct);
                return certificateDto == null ? null : new X509Certificate(certificateDto.RawCertificate);
            });
        }

        /// <summary>
        /// Same flow as GetCertificateAsync, but asks the facade for the unknown certificate that
        /// the device currently presents.
        /// </summary>
        private Task<X509Certificate> GetUntrustedCertificateAsync(IViewModelBase owner, IdDto deviceId)
        {
            Parameter.RequiresNotNull(deviceId);
            Parameter.Requires(deviceId.ServerId != System.Guid.Empty);

            return this.progressService.ShowProgressAsync(owner, async (model, ct) =>
            {
                model.Title = Resources.GetCertificate_Title;
                model.Message = Resources.GetCertificate_RetrievingCertificate;
                model.AddErrorMessage<Exception>(Resources.GetCertificate_Failed);

                HttpsCertificateDto certificateDto = await this.certificateFacade.GetUnknownCertificateAsync(deviceId, ct);
                return certificateDto == null ? null : new X509Certificate(certificateDto.RawCertificate);
            });
        }
    }
}
