/*
 * Contract for a certificate error dialog's view model. It exposes title, address and MAC text,
 * registered and unknown certificate views, an advanced-view flag, and commands for advanced,
 * trust, repair and opening the camera web page.
 */
using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace Client.Management.Certificate.Https
{
    public interface ICertificateErrorDialogViewModel : IDialogViewModelBase
    {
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
