/*
 * Backs the certificate delete dialog. It holds the devices and certificates supplied by the
 * delete command and tracks whether any certificate is checked. On OK it starts a delete job for
 * the checked ones through the remote service. It subscribes to each listed certificate's
 * PropertyChanged to keep AnyCheckedCertificates current, and removes those subscriptions when the
 * list is replaced or the view unloads.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
using WindowsClientApi.DeviceHandling.Certificate;

namespace Client.Management.Certificate.Delete
{
    public class DeleteDialogViewModel : DialogViewModelBase
    {
        private readonly ICertificateManagementRemoteService certificateManagementRemoteService;
        private readonly Func<Dot1XCertificateDto, CertificateViewModel> certificateViewModelProvider;
        /// <summary>
        /// Starts empty so OnOkAsync has a list even if UpdateDevices was never called.
        /// </summary>
        private IList<DeviceViewModel> validDevices = new List<DeviceViewModel>();

        public DeleteDialogViewModel(ICertificateManagementRemoteService certificateManagementRemoteService,
            Func<Dot1XCertificateDto, CertificateViewModel> certificateViewModelProvider)
        {
            this.certificateManagementRemoteService = certificateManagementRemoteService;
            this.certificateViewModelProvider = certificateViewModelProvider;

            CheckSelectedCertificatesCommand = new RelayCommand(ToggleCheckSelectedCertificates);
            Certificates = new ObservableCollection<CertificateViewModel>();
            SelectedItems = new ObservableCollection<object>();
        }

        public ObservableCollection<CertificateViewModel> Certificates { get; }

        public ICommand CheckSelectedCertificatesCommand { get; }

        /// <summary>
        /// Expected to hold only CertificateViewModel items, since ToggleCheckSelectedCertificates
        /// casts every item.
        /// </summary>
        public ObservableCollection<object> SelectedItems { get; }

        public bool AnyCheckedCertificates
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public override async Task OnLoadedAsync()
        { 
            await base.OnLoadedAsync();
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            // Detaches handlers so the certificate view models no longer reference this dialog
            // after it unloads.
            UnRegisterPropertyChanged();
        }

        public void UpdateDevices(IEnumerable<DeviceViewModel> devices)
        {
            Parameter.RequiresNotNull(devices);

            // Copied into a new list, so later changes to the caller's sequence do not alter the
            // devices sent to the delete job.
            validDevices = devices.ToList();
        }

        public void UpdateCertificates(IEnumerable<CertificateViewModel> certificates)
        {
            Parameter.RequiresNotNull(certificates);
            
            // Handlers on the old items are removed before Clear, because after Clear they could
            // no longer be found to detach.
            UnRegisterPropertyChanged();
            Certificates.Clear();
            foreach (var certificate in certificates)
            {
                Certificates.Add(certificate);
                certificate.PropertyChanged += CertificateViewModelOnPropertyChanged;
            }
        }

        protected override async Task<bool> OnOkAsync()
        {
            var checkedCertificates = Certificates.Where(cert => cert.IsChecked).ToList();
            // Only checked certificates are sent, together with all valid devices; the service's
            // result is returned as the OK outcome.
            var ok = await certificateManagementRemoteService.StartDeleteCertificatesJobAsync(this, validDevices, checkedCertificates);
            return ok;
        }

        private void CertificateViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var certificate = sender as CertificateViewModel;
            if (certificate == null || !e.PropertyName.Equals(nameof(CertificateViewModel.IsChecked)))
            {
                return;
            }

            // Recomputed over the whole list on each change, so unchecking one of two checked
            // items leaves it true.
            AnyCheckedCertificates = Certificates.Any(cert => cert.IsChecked);
        }

        private void UnRegisterPropertyChanged()
        {
            foreach (var certificate in Certificates)
            {
                certificate.PropertyChanged -= CertificateViewModelOnPropertyChanged;
            }
        }

        private void ToggleCheckSelectedCertificates()
        {
            var certificatesToPostStatus = SelectedItems.Cast<CertificateViewModel>().ToList();
            // Checks all selected rows unless every one is already checked, in which case it
            // unchecks them all. With three selected and two checked, All is false, so all three
            // become checked.
            var certificatesSelected = !certificatesToPostStatus.All(device => device.IsChecked);

            foreach (var certificate in certificatesToPostStatus)
            {
                certificate.IsChecked = certificatesSelected;
            }
        }
    }
}
