using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;

namespace ServiceControl.UI.Certificate
{
    /// <summary>
    /// The certificate details dialog (PreviewCertificateDialogViewModel).
    /// </summary>
    public interface IPreviewCertificateDialogViewModel : IDialogViewModelBase
    {
        string Title { get; }
        ConcurrentObservableCollection<CertificateDetailsViewModel> CertificateDetails { get; }
    }
}
