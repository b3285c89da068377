namespace Client.Management.Certificates.Inventory
{
    using Telvonex.ClientCommunication.Prism;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Text;
    using Telvonex.UI.Mvvm;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using Telvonex.UI.Telemetry;
    using Telvonex.UI.UIDispatcher;
    using Client.Common.Telemetering;
    using WindowsClientApi.DeviceHandling.Certificates;
    using Client.Properties;

    /// <summary>
    /// View model for certificates view.
    /// </summary>
    public class ViewCertificatesViewModel : DialogViewModelBase
    {
        // Private
        private readonly ICertificateManagementRemoteService certificateManagementRemoteService;
        private readonly Func<IReadOnlyList<CertificateDetailsViewModel>, CertificateDetailsDialogViewModel> detailsProvider;
        private readonly IEventMessenger eventMessenger;
        private readonly IDispatcherService dispatcherService;
        private readonly IViewService viewService;

        /// <summary>
        /// Constructs a certificates view model.
        /// </summary>
        /// <param name="title">View title.</param>
        /// <param name="certificateManagementRemoteService">Certificate management remote service.</param>
        /// <param name="detailsProvider">Details view provider.</param>
        /// <param name="showDelete">If delete functionality.</param>
        /// <param name="eventMessenger">Event messenger.</param>
        /// <param name="dispatcherService">Dispatcher service.</param>
        /// <param name="viewService">View service.</param>
        public ViewCertificatesViewModel(
            string title,
            ICertificateManagementRemoteService certificateManagementRemoteService,
            Func<IReadOnlyList<CertificateDetailsViewModel>, CertificateDetailsDialogViewModel> detailsProvider,
            bool showDelete,
            IEventMessenger eventMessenger,
            IDispatcherService dispatcherService,
            IViewService viewService)
        {
            this.certificateManagementRemoteService = certificateManagementRemoteService;
            this.detailsProvider = detailsProvider;
            this.eventMessenger = eventMessenger;
            this.dispatcherService = dispatcherService;
            this.viewService = viewService;

            ShowDelete = showDelete;

            DetailsCommand = new RelayCommand(ViewCertificateDetails);
            DeleteCommand = new AsyncCommand(DeleteCertificatesAsync);

            Title = title;
            DeviceCertificates = new ObservableCollection<CertificateDeviceViewModel>();
            SelectedItems = new ObservableCollection<CertificateDeviceViewModel>();
            // The in-use warning only matters when deletion is offered, so it is empty otherwise.
            InUseWarningText = showDelete ? Resources.CertificateManagement_DeleteUsedText : string.Empty;
        }

        /// <summary>
        /// Available certificates.
        /// </summary>
        public ObservableCollection<CertificateDeviceViewModel> DeviceCertificates { get; }

        /// <summary>
        /// Command to view details for certificates.
        /// </summary>
        public ICommand DetailsCommand { get; }

        /// <summary>
        /// Command to delete certificates.
        /// </summary>
        public ICommand DeleteCommand { get; }

        /// <summary>
        /// InUse warning text.
        /// </summary>
        public string InUseWarningText { get; }

        /// <summary>
        /// Selected certificates.
        /// </summary>
        public ObservableCollection<CertificateDeviceViewModel> SelectedItems { get; }

        /// <summary>
        /// If any selected certificates.
        /// </summary>
        public bool AnySelectedCertificates
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }


        /// <summary>
        /// If delete functionality is available.
        /// </summary>
        public bool ShowDelete
        {
            get { return Get<bool>(); }
            private set { Set(value); }
        }

        /// <summary>
        /// Window title.
        /// </summary>
        public string Title
        {
            get { return Get<string>(); }
            private set { Set(value); }
        }

        /// <summary>
        /// Condition for some buttons when only one cert is selected.
        /// </summary>
        public bool SingleSelectedCertificate
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Selected certificates details.
        /// </summary>
        private IReadOnlyList<CertificateDetailsViewModel>? CertificateDetails { get; set; }

        /// <summary>
        /// OnLoadedAsync event.
        /// </summary>
        public async override Task OnLoadedAsync()
        {
            // Hooked on every load and unhooked on every unload, so a view loaded again keeps
            // exactly one selection handler.
            SelectedItems.CollectionChanged += OnSelectionCollectionChanged;

            await base.OnLoadedAsync();

            // Deletions run as background jobs, so rows are only removed when this event arrives,
            // not when the job is started.
            eventMessenger.Subscribe<CertificatesDeletedEventArgs>(OnCertificatesDeleted);
        }

        /// <summary>
        /// On unloaded event.
        /// </summary>
        public override void OnUnloaded()
        {
            SelectedItems.CollectionChanged -= OnSelectionCollectionChanged;

            base.OnUnloaded();

            // Pairs with the subscription in OnLoadedAsync so an unloaded view stops receiving
            // deletion events.
            eventMessenger.Unsubscribe<CertificatesDeletedEventArgs>(OnCertificatesDeleted);
        }

        /// <summary>
        /// Updates view with new data.
        /// </summary>
        /// <param name="devices">Updated devices.</param>
        /// <param name="usedCerts">Certificates in use (optional).</param>
        public void Update(IEnumerable<CertificateDeviceViewModel> devices, IList<CertificateManagementResultDto> usedCerts = null)
        {
            Parameter.RequiresNotNull(devices);

            // Each update replaces the whole list; rows from an earlier call do not survive.
            DeviceCertificates.Clear();

            foreach (CertificateDeviceViewModel certificateViewModel in devices)
            {
                // A row is in use when one of its certificate DTOs matches a used certificate on
                // the same device by both thumbprint and server id. With usedCerts null, every row
                // keeps the InUse value it came with.
                if (usedCerts != null && usedCerts.Any(uc =>
                    certificateViewModel.DeviceId == uc.DeviceId &&
                    certificateViewModel.CertificateViewModel.CertificateDtos.Any(dto => dto.Thumbprint == uc.DeviceCertificateDto.Thumbprint &&
                                                                                         dto.ServerId == uc.ServerId)))
                {
                    // Only ever set to true here; a row already marked in use stays marked.
                    certificateViewModel.InUse = true;
                }

                DeviceCertificates.Add(certificateViewModel);
            }
        }

        /// <summary>
        /// Deletes selected certificates.
        /// </summary>
        protected async Task DeleteCertificatesAsync()
        {
            // The selection is copied before the modal prompt, so the job receives a fixed list
            // even if the bound selection changes afterwards.
            List<CertificateDeviceViewModel> selectedItems = SelectedItems.ToList();

            MessageBoxResult result = viewService.ShowMessageBoxWithTelemetry(this,
                                                                              Resources.CertificateManagement_DeleteConfirmationText,
                                                                              Resources.CertificateManagement_DeleteConfirmationTitle,
                                                                              MessageBoxButton.YesNo,
                                                                              MessageBoxImage.Question,
                                                                              UserInteractionTelemetryResources.DeleteCertificatesConfirmation);

            if (result == MessageBoxResult.Yes)
            {
                // Only starts the job; the rows disappear later through OnCertificatesDeleted.
                await certificateManagementRemoteService.StartDeleteCertificatesJobAsync(this, selectedItems);
            }
        }

        /// <summary>
        /// Reacts to changes in the selected rows.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event args.</param>
        private void OnSelectionCollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // True only when at least one selected row is not in use. A selection made up entirely
            // of in-use rows leaves this false.
            AnySelectedCertificates = SelectedItems.Any(item => item.InUse == false);
            SingleSelectedCertificate = SelectedItems.Count == 1;

            var selectedCertificates = SelectedItems.ToList();

            // Details exist only for exactly one selected row, taken from its first certificate
            // DTO; First throws if that row has no DTOs. A null Details leaves CertificateDetails
            // null, and the details command then does nothing.
            CertificateDetails = selectedCertificates.Count ==
                                 1
                                     ? selectedCertificates
                                       .Select(s => s.CertificateViewModel)
                                       .Single()
                                       .CertificateDtos
                                       .First()
                                       .Details
                                       ?.Convert(d => new CertificateDetailsViewModel(d))
                                     : null;
        }

        /// <summary>
        /// Views the details of selected certificate.
        /// </summary>
        private void ViewCertificateDetails()
        {
            // Guards against both no single selection and an empty details list.
            if (CertificateDetails?.Any() == true)
            {
                CertificateDetailsDialogViewModel details = detailsProvider.Invoke(CertificateDetails);
                viewService.ShowDialog<CertificateDetailsDialog>(this, details);
            }
        }

        /// <summary>
        /// Method to be called when OnCertificatesDeleted is invoked. Updates view with deleted certs.
        /// </summary>
        /// <param name="e">Event args.</param>
        private void OnCertificatesDeleted(CertificatesDeletedEventArgs e)
        {
            // DeviceCertificates is bound to the view, so changes to it are marshalled onto the UI
            // thread.
            dispatcherService.DispatchOnUIThread(() => UpdateDeletedCertificates(e));
        }

        /// <summary>
        /// Updates the DeviceCertificates collection with deleted certs.
        /// </summary>
        /// <param name="e">Event args.</param>
        private void UpdateDeletedCertificates(CertificatesDeletedEventArgs e)
        {
            var collectionToUpdate = DeviceCertificates;

            // Create list for devices without updated device certificate dtos
            IList<CertificateDeviceViewModel> devicesToRemove = new List<CertificateDeviceViewModel>();

            // Rows to remove are collected first, because removing from a collection while
            // enumerating it with foreach throws.
            foreach (CertificateDeviceViewModel deviceVm in DeviceCertificates)
            {
                // Get device certificate dtos for device that wasn't deleted and get updated list of device cert dtos
                var filteredCertificateList = deviceVm
                                              .CertificateViewModel
                                              .CertificateDtos
                                              .Where(vmDto =>
                                              {
                                                  // A DTO survives when its Id matches none of the
                                                  // deleted certificates. For example, a row with ids
                                                  // 1 and 2 keeps only 1 when 2 is deleted, and is
                                                  // removed when both are deleted.
                                                  return e.DeletedCertificates.All(deletedCert => deletedCert.Id != vmDto.Id);
                                              })
                                              .ToList();

                if (filteredCertificateList.Any())
                {
                    // Remaining device cert dtos, update device cert viewmodel
                    deviceVm.CertificateViewModel.CertificateDtos = filteredCertificateList.AsReadOnly();
                }
                else
                {

                    // No device cert dtos remaining, remove device
                    devicesToRemove.Add(deviceVm);
                }
            }

            // Remove devices with no cert dtos remaining
            foreach (CertificateDeviceViewModel cert in devicesToRemove)
            {
                // collectionToUpdate is the same instance as DeviceCertificates, so this removes
                // the row from the bound list.
                collectionToUpdate.Remove(cert);
            }
        }
    }
}
