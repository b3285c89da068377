using System.Collections.Generic;
using System.Collections.ObjectModel;
using Telvonex.UI.Mvvm;

namespace Client.Management.Certificates.Inventory;

/// <summary>
/// The view model for the certificate details in the CA store.
/// </summary>
public class CertificateDetailsDialogViewModel : DialogViewModelBase
{
    /// <summary>
    /// Creates an instance of the constructor.
    /// </summary>
    public CertificateDetailsDialogViewModel(IReadOnlyList<CertificateDetailsViewModel> certificateDetails)
    {
        // The list is copied into a new observable collection for binding, so later changes to the
        // source list are not reflected here.
        this.CertificateDetails = new ObservableCollection<CertificateDetailsViewModel>(certificateDetails);
    }

    public ObservableCollection<CertificateDetailsViewModel> CertificateDetails { get ; }
}
