using System.Windows.Input;

namespace Client.Application.ApplicationWindow.Private.Acm
{
    public interface IAboutDialogViewModel : Telvonex.UI.Mvvm.IDialogViewModelBase
    {
        string ClientVersion { get; }

        string Copyright { get; }

        ICommand ProductHomepageCommand { get; }

        ICommand LicenseAgreementCommand { get; }
    }
}
