/*
 * Carries the user's choice of whether the exported .pfx file should also include the private key.
 */
namespace ServiceControl.UI.Certificate
{
    using Telvonex.UI.Mvvm;

    public class ExportCertificatePrivateKeyDialogViewModel : DialogViewModelBase
    {
        public bool IncludePrivateKey
        {
            get => Get<bool>("IncludePrivateKey");
            set => Set(value, "IncludePrivateKey");
        }
    }
}
