using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

using Telvonex.UI.Mvvm.ConcurrentCollection;

using Client.Management.DeviceManagement.List.DeviceList;
using Client.Properties;

using CA.Core.Properties;

using Telvonex.UI.Mvvm;

using Telvonex.Core.Contracts;


namespace Client.Management.Certificates.Inventory
{
    /// <summary>
    /// View model for dialog showing the certificate inventory.
    /// </summary>
    public class CertificateInventoryDialogViewModel : WindowViewModelBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CertificateInventoryDialogViewModel"/> class.
        /// </summary>
        /// <param name="viewService">The view service.</param>
        /// <param name="certificateManagementRemoteService">The certificate management remote service.</param>
        /// <param name="provider">Provides a certificate details dialog view model.</param>
        public CertificateInventoryDialogViewModel(
            IViewService viewService,
            ICertificateManagementRemoteService certificateManagementRemoteService,
            Func<IReadOnlyList<CertificateDetailsViewModel>, CertificateDetailsDialogViewModel> provider)
        {
            this.viewService = viewService;
            this.certificateManagementRemoteService = certificateManagementRemoteService;
            this.provider = provider;

            Certificates = new ConcurrentObservableCollection<DeviceCertificateViewModel>();
            // The details command is enabled only while the selected row has a certificate.
            DetailsCommand = new RelayCommand(ShowCertificateDetails, CanShowCertificateDetails);
            RefreshCommand = new RelayCommandAsync(RefreshCertificatesAsync);
        }

        /// <summary>
        /// Updates the devices that should be included in the view.
        /// </summary>
        public void UpdateDevices(IEnumerable<DeviceViewModel> devices)
        {
            Parameter.RequiresNotNull(devices, nameof(devices));

            // The devices are copied to a list so that a later refresh queries this same set even
            // if the source changes.
            validDevices = devices.ToList();
            // Until certificates arrive, the count shows every device passed in.
            SetNumberOfDevices(validDevices.Count);
        }

        /// <summary>
        /// Updates the certificates that should be included in the view.
        /// </summary>
        public void UpdateCertificates(IEnumerable<DeviceCertificateViewModel> certificates)
        {
            Parameter.RequiresNotNull(certificates, nameof(certificates));

            // Only certificates whose device is set are shown and counted.
            var devicesWithSetModel = certificates.Where(x => x.IsDeviceSet).ToList();

            // Devices are counted by distinct MAC address, because one device can have several
            // certificate rows. For example, three rows from two MACs give "2".
            SetNumberOfDevices(devicesWithSetModel.Select(x => x.DeviceMacAddress).Distinct().Count());

            // The list is cleared and refilled, so each update fully replaces the previous
            // certificates.
            Certificates.Clear();
            foreach (var certificate in devicesWithSetModel)
            {
                Certificates.Add(certificate);
            }
        }

        /// <summary>
        /// Gets or sets a string describing the number of devices.
        /// </summary>
        public string NumberOfDevicesString
        {
            get { return Get<string>(); }
            private set { Set(value); }
        }

        /// <summary>
        /// Gets the certificates to be shown.
        /// </summary>
        public ConcurrentObservableCollection<DeviceCertificateViewModel> Certificates { get; }

        /// <summary>
        /// Gets the command to show certificate details.
        /// </summary>
        public ICommand DetailsCommand { get; }

        /// <summary>
        /// Gets the command to refresh the certificate inventory.
        /// </summary>
        public ICommand RefreshCommand { get; }

        /// <summary>
        /// The certificate selected in the view.
        /// </summary>
        public DeviceCertificateViewModel SelectedCertificate
        {
            get { return Get<DeviceCertificateViewModel>(); }
            set { Set(value); }
        }

        #region Public methods and Events

        /// <summary>
        /// Occurs when the dialog is closed.
        /// </summary>
        public event EventHandler Closed;

        /// <summary>
        /// Called when dialog is unloaded.
        /// </summary>
        public override void OnUnloaded()
        {
            base.OnUnloaded();

            // Raised after the base unload handling, so listeners see the dialog as already
            // unloaded.
            Closed?.Invoke(this, EventArgs.Empty);
        }
        #endregion

        private bool CanShowCertificateDetails()
        {
            return SelectedCertificate?.HasCertificate ?? false;
        }

        private void ShowCertificateDetails()
        {
            // The check is repeated here because the command can be run without first asking
            // whether it may run.
            if (SelectedCertificate?.HasCertificate ?? false)
            {
                var details = provider(SelectedCertificate.Details);
                viewService.ShowDialog<CertificateDetailsDialog>(this, details);
            }
        }

        private async Task RefreshCertificatesAsync()
        {
            // A null result means the request failed; the shown list then stays as it was instead
            // of being cleared.
            if (await certificateManagementRemoteService.TryGetAllCertificatesAsync(this, validDevices) is var certificates && certificates != null)
            {
                UpdateCertificates(certificates);
            }
        }

        private void SetNumberOfDevices(int count)
        {
            // Only a count of exactly 1 uses the singular text; 0 uses the plural text.
            NumberOfDevicesString = (count == 1 ? Client.Properties.ResourcesExtension.FormatUI(Resources.CertificateManagement_CertificateInventory_NbrDevices_Singluar, count) :
                Client.Properties.ResourcesExtension.FormatUI(Resources.CertificateManagement_CertificateInventory_NbrDevices_Plural, count));
        }

        private readonly IViewService viewService;
        private readonly ICertificateManagementRemoteService certificateManagementRemoteService;
        private readonly Func<IReadOnlyList<CertificateDetailsViewModel>, CertificateDetailsDialogViewModel> provider;

        private IReadOnlyList<DeviceViewModel> validDevices = new List<DeviceViewModel>();
	}
}
