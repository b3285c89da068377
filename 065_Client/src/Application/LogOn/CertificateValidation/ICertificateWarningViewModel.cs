/*
 * View model for a certificate warning prompt, with the warning text and commands to ignore the
 * warning, abort, or show help on certificate validation.
 */
using Telvonex.UI.Mvvm;
using System.ComponentModel;
using System.Windows.Input;

namespace Client.Application.LogOn.CertificateValidation
{
    public interface ICertificateWarningViewModel : IViewModelBase, INotifyPropertyChanged
    {
        ICommand IgnoreWarningCommand { get; }

        ICommand AbortCommand { get; }

        ICommand ShowCertificateValidationHelpCommand { get; }

        string WarningText { get; }
    }
}
