namespace Client.Configuration.Devices.Certificate
{
    using Telvonex.UI.Mvvm;

    /// <summary>
    /// View model of the dialog shown when a device's certificate is not the one registered for it.
    /// </summary>
    public interface ICertificateErrorDialogViewModel : IDialogViewModelBase
    {
        CertificateControlViewModel RegisteredCertificateViewModel { get; set; }

        CertificateControlViewModel UnknownCertificateViewModel { get; set; }
    }
}
