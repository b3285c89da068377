/*
 * Shows the certificates of the currently valid devices that support certificates, together with
 * their active HTTPS certificates, in a dialog. ExecuteAsync asks the base class for eligible
 * devices, loads their certificates, then loads the active HTTPS certificates, and only when both
 * succeed fills a view model built by the injected factory. Any of these steps can end the command
 * early: when no device is found, when loading certificates yields null, or when the
 * active-certificate query throws a non-fatal exception.
 */
namespace Client.Management.Certificates.Commands
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;

    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading.CrashOnFaulted;
    using Telvonex.UI.Mvvm;

    using CA.Core.FeatureToggling;

    using Client.Application.Settings;
    using Client.Management.Common.InvalidDevices;
    using Client.Management.Certificates.Inventory;
    using Client.Management.DeviceManagement.List.DeviceList;
    using Client.Management.DeviceManagement.List.DeviceList.Commands;
    using Client.Properties;

    internal class ViewCertificatesCommand : CertificateCommandBase
    {
        /// <summary>
        /// Factory taking the dialog title and a flag; it is called once per execution, so each
        /// dialog gets a new view model.
        /// </summary>
        private readonly Func<string, bool, ViewCertificatesViewModel> viewCertificatesProvider;

        /// <inheritdoc />
        public ViewCertificatesCommand(
            IDevelopmentFeatures developmentFeatures,
            IViewService viewService,
            IDeviceFilterService filterService,
            IInvalidDeviceService invalidDeviceService,
            IGeneralUserSettings generalUserSettings,
            DeviceSelectionCommandParameters deviceSelectionParameters,
            ICertificateManagementRemoteService certificateManagementRemoteService,
            Func<string, bool, ViewCertificatesViewModel> viewCertificatesProvider) 
            : base(
                  viewService,
                  generalUserSettings,
                  deviceSelectionParameters,
                  developmentFeatures,
                  filterService,
                  invalidDeviceService,
                  certificateManagementRemoteService)
        {
            this.viewCertificatesProvider = viewCertificatesProvider;
        }

        /// <inheritdoc />
        public override void Execute(object parameter)
        {
            // The command parameter is ignored; the devices come from the base class instead.
            this.ExecuteAsync().CrashOnFaulted();
        }

        public async Task ExecuteAsync()
        {
            // The base helper is called with false; an empty result ends the command silently.
            var validDevices = this.GetValidDevicesWithCertificateSupport(false);

            if (!validDevices.Any())
            {
                return;
            }

            // A null result ends the command without a message here.
            var devices = await this.CertificateManagementRemoteService.TryGetCertificatesAsync(this.Owner, validDevices);

            if (devices == null)
            {
                return;
            }

            System.Collections.Generic.IList<WindowsClientApi.DeviceHandling.Certificates.CertificateManagementResultDto> managementResults;
            try
            {
                // Runs after the certificate load and uses the same validDevices, so both result
                // sets refer to the same devices when passed to Update.
                managementResults = await this.CertificateManagementRemoteService.GetActiveHttpsCertificatesAsync(validDevices);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // Non-fatal failures are logged with the full exception text and reported to the
                // user in an error message box; exceptions that IsNotFatal rejects are not caught
                // here.
                Log.Warn($"Failed to get active HTTPS certificates from device(s): {ex}");
                this.ViewService.ShowMessageBox(
                    this.Owner,
                    Resources.CertificateManagement_FailedToGetActiveCertificatesMessage,
                    Resources.CertificateManagement_ViewCertificatesTitle,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
                return;
            }

            // Creates the view model with the view-certificates title and true, then fills it with
            // both result sets before it is shown.
            var viewCertificates = this.viewCertificatesProvider.Invoke(Resources.CertificateManagement_ViewCertificatesTitle, true);
            viewCertificates.Update(devices, managementResults);

            // The dialog's return value is not read; the command ends when the dialog is closed.
            this.ViewService.ShowDialog<DeleteDialog>(this.Owner, viewCertificates);
        }
    }
}
