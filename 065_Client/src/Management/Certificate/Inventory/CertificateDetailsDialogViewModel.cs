/*
 * Dialog view model that exposes the field/value rows of one certificate for display.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Telvonex.UI.Mvvm;

namespace Client.Management.Certificate.Inventory
{
    public class CertificateDetailsDialogViewModel : DialogViewModelBase
    {
        public CertificateDetailsDialogViewModel(IReadOnlyList<CertificateDetailsViewModel> certificateDetails)
        {
            // Copies the rows into a new collection, so later changes to the caller's list do not
            // reach it.
            CertificateDetails = new ObservableCollection<CertificateDetailsViewModel>(certificateDetails);
        }

        public ObservableCollection<CertificateDetailsViewModel> CertificateDetails { get; }
    }
}
