using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;

using Client.Management.Certificates.Private;
using WindowsClientApi.DeviceHandling.Certificates;


namespace Client.Management.Certificates.Install
{
    /// <summary>
    /// View model for the install CS certificates dialog.
    /// </summary>
    public class InstallCSDialogViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InstallCSDialogViewModel"/> class.
        /// </summary>
        public InstallCSDialogViewModel(ICertificateManagementRemoteService certificateManagementRemoteService)
        {
            this.certificateManagementRemoteService = certificateManagementRemoteService;

            Certificates = new ConcurrentObservableCollection<PreInstallCertificateViewModel>();
        }

        public ConcurrentObservableCollection<PreInstallCertificateViewModel> Certificates { get; } 

        /// <summary>
        /// Calling First on an empty collection throws, so this must not be read before
        /// certificates have been added.
        /// </summary>
        public string Title
        {
            //We're guaranteed at least one entry or else the dialog wouldn't have been opened
            //All must have the same certificate type, so just check one
            get { return ResourceHelper.GetInstallTitle(Client.Management.Certificates.Private.Converter.ToCertificateTypeDto(Certificates.First().CertificateType)); }
        }

        /// <summary>
        /// Updates certificates that shall be installed.
        /// </summary>
        public void UpdateCertificates(IEnumerable<PreInstallCertificateViewModel> certificates)
        {
            // Each update replaces the whole list rather than adding to it.
            Certificates.Clear();

            foreach (var certificate in certificates)
            {
                Certificates.Add(certificate);
            }
        }

        /// <summary>
        /// Called when OK button is clicked.
        /// </summary>
        protected override async Task<bool> OnOkAsync()
        {
            // There is no certificates to install, return true to close the window.
            if (!Certificates.Any())
            {
                return true;
            }

            // The result of the install job request decides whether the dialog closes.
            return await certificateManagementRemoteService.StartInstallCSCertificatesJobAsync(this, Certificates);
        }


        private readonly ICertificateManagementRemoteService certificateManagementRemoteService;
    }
}
