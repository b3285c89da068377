/*
 * Dialog view model that shows a list of certificates, copied into an observable collection for
 * binding.
 */
namespace Client.Management.Certificate.Management.Install
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Telvonex.UI.Mvvm;

    public class PartialMatchDialogViewModel : DialogViewModelBase
    {
        public PartialMatchDialogViewModel(IList<CertificateViewModel> certificates)
        {
            // Copies the incoming list, so later changes to the caller's list do not reach the
            // dialog.
            this.Certificates = new ObservableCollection<CertificateViewModel>(certificates);
        }

        public ObservableCollection<CertificateViewModel> Certificates { get; }
    }
}
