namespace Client.Management.Certificate.Https
{
    using System.Security.Cryptography.X509Certificates;
    using System.Windows;
    using Telvonex.Core.Contracts;
    using Telvonex.UI.Mvvm;

    /// <summary>
    /// What callers use of <see cref="CertificateControlViewModel"/>.
    /// </summary>
    public interface ICertificateControlViewModel : Telvonex.UI.Mvvm.IViewModelBase
    {
        Visibility AdvancedVisibility { get; set; }

        string Id { get; }

        string Issuer { get; }

        string ValidFrom { get; }

        string ValidTo { get; }

        string FingerPrint { get; }

        string PublicKey { get; }

        void ShowAdvanced(bool showAdvance);
    }
}
