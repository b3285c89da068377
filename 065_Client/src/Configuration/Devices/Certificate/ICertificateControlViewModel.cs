namespace Client.Configuration.Devices.Certificate
{
    using System.Windows;
    using Telvonex.UI.Mvvm;

    /// <summary>
    /// One certificate as the certificate error dialog shows it.
    /// </summary>
    public interface ICertificateControlViewModel : IViewModelBase
    {
        Visibility AdvancedVisibility { get; set; }

        string Id { get; }

        string Issuer { get; }

        string ValidFrom { get; }

        string ValidTo { get; }

        string FingerPrint { get; }

        string PublicKey { get; }
    }
}
