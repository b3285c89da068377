/*
 * Holds the data for the certificate details dialog. The constructor copies the given detail view
 * models into an observable collection and picks the preview or details title resource by
 * isPreview, using empty text when the resource is missing. Both properties are init-only, so the
 * dialog's content is fixed once it is built.
 */
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;

namespace ServiceControl.UI.Certificate
{
    public class PreviewCertificateDialogViewModel : DialogViewModelBase, IPreviewCertificateDialogViewModel
    {
        public PreviewCertificateDialogViewModel(IReadOnlyList<CertificateDetailsViewModel> certificateDetails, bool isPreview)
        {
            CertificateDetails = new ConcurrentObservableCollection<CertificateDetailsViewModel>();
            CertificateDetails.AddRange(certificateDetails);
            Title = isPreview
                ? Properties.Resources.PreviewCertificateDialog_Title_Preview ?? string.Empty
                : Properties.Resources.PreviewCertificateDialog_Title_Details ?? string.Empty;
        }

        #region Properties

        public string Title { get => Get<string>(); private init => Set(value); }

        public ConcurrentObservableCollection<CertificateDetailsViewModel> CertificateDetails { get => Get<ConcurrentObservableCollection<CertificateDetailsViewModel>>(); private init => Set(value); }

        #endregion
    }
}
