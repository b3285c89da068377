/*
 * Dialog view model for a device certificate error, showing a title, display address and MAC
 * address. It holds registered and unknown certificate view models and a settable advanced flag,
 * and offers advanced, trust, repair and camera web page commands.
 */
namespace Client.Management.Certificates.Https {
    using System.Windows.Input;
    using Telvonex.UI.Mvvm;

    public interface ICertificateErrorDialogViewModel : IDialogViewModelBase {
        string Title { get; }
        string DisplayAddressString { get; }
        string MacAddress { get; }

        bool IsShowingAdvanced { get; set; }
        CertificateControlViewModel RegisteredCertificateViewModel { get; set; }
        CertificateControlViewModel UnknownCertificateViewModel { get; set; }

        ICommand AdvancedCommand { get; }
        ICommand TrustCommand { get; }
        ICommand RepairCommand { get; }
        ICommand OpenCameraWebPageCommand { get; }
    }
}
