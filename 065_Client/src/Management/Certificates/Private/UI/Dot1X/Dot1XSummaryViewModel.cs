/*
 * Dialog view model that copies the given rows into an ObservableCollection once, at construction,
 * for the view to bind to.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Telvonex.UI.Mvvm;

namespace Client.Management.Certificates.Private.UI.Dot1X
{
    public class Dot1XSummaryViewModel : DialogViewModelBase
    {
        public Dot1XSummaryViewModel(IReadOnlyList<Dot1XCertificateViewModel> dot1XCertificates)
        {
            Certificates = new ObservableCollection<Dot1XCertificateViewModel>(dot1XCertificates);
        }

        public ObservableCollection<Dot1XCertificateViewModel> Certificates { get; }
    }
}
