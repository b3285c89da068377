namespace Client.Management.Certificates.Install
{
    using System.Linq;
    using System.Threading.Tasks;

    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Mvvm.ConcurrentObservableCollection;

    /// <summary>
    /// The window and view model to install a certificate in the root authority on the local machine
    /// </summary>
    public class InstallCADialogViewModel : DialogViewModelBase
    {
        private readonly ICertificateManagementRemoteService certificateManagementRemoteService;

        /// <summary>
        /// Only stores the service; the certificate list starts out empty and is filled later by
        /// UpdateCertificates.
        /// </summary>
        public InstallCADialogViewModel(ICertificateManagementRemoteService certificateManagementRemoteService)
        {
            this.certificateManagementRemoteService = certificateManagementRemoteService;
            this.Certificates = new ConcurrentObservableCollection<PreInstallCertificateViewModel>();
        }
        
        /// <summary>
        /// Gets the list of certificate list to install
        /// </summary>
        public ConcurrentObservableCollection<PreInstallCertificateViewModel> Certificates { get;  }

        /// <summary>
        /// Replaces the whole list rather than merging it, so calling this twice with the same
        /// certificates does not create duplicates. An empty sequence leaves the list empty.
        /// </summary>
        public void UpdateCertificates(System.Collections.Generic.IEnumerable<PreInstallCertificateViewModel> certificates)
        {
            this.Certificates.Clear();
            foreach (PreInstallCertificateViewModel c in certificates)
            {
                this.Certificates.Add(c);
            }           
        }

        /// <summary>
        /// Method that runs when the user presses the ok button
        /// </summary>
        /// <returns>
        /// True if the certificate is installed successfully
        /// </returns>
        protected override async Task<bool> OnOkAsync()
        {
            // An empty list counts as success and never calls the service, so OK simply closes the
            // dialog when there is nothing to install.
            return !this.Certificates.Any() || await certificateManagementRemoteService.StartInstallCACertificatesJobAsync(this, this.Certificates);
        }
    }
}
