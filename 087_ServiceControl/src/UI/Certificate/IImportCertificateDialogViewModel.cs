using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace ServiceControl.UI.Certificate
{
    /// <summary>
    /// The certificate import dialog (ImportCertificateDialogViewModel).
    /// </summary>
    public interface IImportCertificateDialogViewModel : IDialogViewModelBase
    {
        ICommand ImportCertificateCommand { get; }
        ICommand PreviewCertificateCommand { get; }
        ICommand BrowseCertificateCommand { get; }
        ICommand BrowseKeyCommand { get; }
        ICommand BrowseContainerCommand { get; }
        bool UseContainer { get; set; }
        string PasswordKey { get; set; }
        string PasswordContainer { get; set; }
        string ContainerPath { get; set; }
        string CertificatePath { get; set; }
        string KeyPath { get; set; }
    }
}
