using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace ServiceControl.UI.Certificate
{
    /// <summary>
    /// The Certificate tab (CertificateControlViewModel).
    /// </summary>
    public interface ICertificateControlViewModel : IViewModelBase
    {
        ICommand RestartAsAdminCommand { get; }
        ICommand CopyCertificateIdCommand { get; }
        ICommand ImportCertificateCommand { get; }
        ICommand GenerateCertificateCommand { get; }
        ICommand ExportCertificateCommand { get; }
        ICommand ViewCertificateCommand { get; }
        string ServerCertificateId { get; set; }
        bool ServerCertificateError { get; set; }
        string CertificateValidTo { get; set; }
        string CertificateValidFrom { get; set; }
        string CertificateSubject { get; set; }
        string CertificateWarningText { get; set; }
        bool ServerCertificateFolderMissing { get; }
        bool IsAdmin { get; }
    }
}
