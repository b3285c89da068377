using System.ComponentModel;
using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace Client.Application.ApplicationWindow.Private.Acs
{
    public interface IAboutDialogViewModel : IDialogViewModelBase, INotifyPropertyChanged
    {
        ICommand HomePageCommand { get; }
        ICommand LicenseAgreementCommand { get; }
        ICommand CloseCommand { get; }
        /// <summary>
        /// CloseCommand is gated by this flag.
        /// </summary>
        bool CanCloseAboutBox { get; }
        string VersionText { get; }
        string CopyrightText { get; }
    }
}
