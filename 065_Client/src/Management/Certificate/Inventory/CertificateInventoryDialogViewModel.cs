/*
 * Drives the certificate inventory window. The caller supplies the devices through UpdateDevices,
 * and RefreshCommand asks the remote service for their certificates and replaces the listed rows.
 * DetailsCommand opens a details dialog for the first selected row and builds its view model
 * through the injected provider. Closed is raised when the view unloads, so the owner can react to
 * the window closing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
using Client.Properties;

namespace Client.Management.Certificate.Inventory
{
    public class CertificateInventoryDialogViewModel : WindowViewModelBase
    {
        /// <summary>
        /// Hides the base class's viewService member with the injected instance, which this class
        /// uses for its dialogs and message boxes.
        /// </summary>
        private new readonly IViewService viewService;
        private readonly ICertificateManagementRemoteService certificateManagementRemoteService;
        private readonly Func<IReadOnlyList<CertificateDetailsViewModel>, CertificateDetailsDialogViewModel> provider;
        /// <summary>
        /// Starts empty, so a refresh before UpdateDevices queries no devices.
        /// </summary>
        private IList<DeviceViewModel> validDevices = new List<DeviceViewModel>();

        public CertificateInventoryDialogViewModel(
            IViewService viewService,
            ICertificateManagementRemoteService certificateManagementRemoteService,
            Func<IReadOnlyList<CertificateDetailsViewModel>, CertificateDetailsDialogViewModel> provider)
        {
            this.viewService = viewService;
            this.certificateManagementRemoteService = certificateManagementRemoteService;
            this.provider = provider;
            Certificates = new ConcurrentObservableCollection<DeviceCertificateViewModel>();
            SelectedCertificates = new ObservableCollection<object>();
            DetailsCommand = new RelayCommand(ShowCertificateDetails, CanShowCertificateDetails);
            RefreshCommand = new RelayCommandAsync(RefreshCertificatesAsync);
        }

        public event EventHandler Closed;

        public string NbrDevicesString
        {
            get => Get<string>();
            set => Set(value);
        }

        public ConcurrentObservableCollection<DeviceCertificateViewModel> Certificates { get; }
        public ObservableCollection<object> SelectedCertificates { get; }

        public ICommand DetailsCommand { get; }
        public ICommand RefreshCommand { get; }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            Closed?.Invoke(this, EventArgs.Empty);
        }

        public void UpdateDevices(IEnumerable<DeviceViewModel> devices)
        {
            Parameter.RequiresNotNull(devices);
            validDevices = devices.ToList();
            // Only a count of exactly 1 uses the singular text; 0 and anything above 1 use the
            // plural.
            NbrDevicesString = validDevices.Count == 1
                ? ResourcesExtension.FormatUI(Resources.CertificateManagement_CertificateInventory_NbrDevices_Singluar, validDevices.Count)
                : ResourcesExtension.FormatUI(Resources.CertificateManagement_CertificateInventory_NbrDevices_Plural, validDevices.Count);
        }

        public void UpdateCertificates(IEnumerable<DeviceCertificateViewModel> certificates)
        {
            Parameter.RequiresNotNull(certificates);
            // Clearing first makes each update replace the whole list instead of appending to it.
            Certificates.Clear();
            foreach (var certificate in certificates)
            {
                Certificates.Add(certificate);
            }
        }

        private bool CanShowCertificateDetails()
        {
            // Only the first selected item is checked. Placeholder rows for devices without a
            // certificate, and items of any other type, disable the command.
            var hasSelectedCertificate = SelectedCertificates.FirstOrDefault() as DeviceCertificateViewModel;
            return SelectedCertificates.Any() && (hasSelectedCertificate?.HasCertificate ?? false);
        }

        private void ShowCertificateDetails()
        {
            var hasSelectedCertificate = SelectedCertificates.FirstOrDefault() as DeviceCertificateViewModel;
            // Repeats the command's guard, so nothing opens unless the first selected row holds a
            // certificate.
            if (hasSelectedCertificate?.HasCertificate == true)
            {
                var vm = provider(hasSelectedCertificate.Details);
                viewService.ShowDialog<CertificateDetailsDialog>(this, vm);
            }
        }

        private async Task RefreshCertificatesAsync()
        {
            // While another inventory operation is running, the user gets a warning and the
            // current list stays unchanged.
            if (certificateManagementRemoteService.IsCertificateInventoryOperationInProgress)
            {
                viewService.ShowMessageBox(this, Resources.CertificateManagement_CertificateInventory_OperationInProgress, Resources.CertificateManagement_CertificateInventoryTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            // Queries the devices stored by the last UpdateDevices call, then replaces the rows
            // with the returned certificates.
            var certificates = await certificateManagementRemoteService.GetAllCertificatesAsync(this, validDevices);
            UpdateCertificates(certificates);
        }
    }
}
