/*
 * Modal-dialog form of the name-mismatch warning. The warning text and the help action come from
 * the name-mismatch helper. The user's choice goes back through the dialog base class's commands
 * rather than through a task: Ignore runs OkCommand with true, and Abort runs DialogResultCommand
 * with false.
 */
using System.Windows.Input;
using Telvonex.ClientCommunication.Connection;
using Telvonex.UI.Mvvm;
using Client.Application.LogOn.CertificateValidation;

namespace Client.Common.Certificates.Private.UI.NameMismatch
{
    internal class CertificateNameMismatchWarningDialogViewModel : DialogViewModelBase, ICertificateWarningViewModel
    {
        public CertificateNameMismatchWarningDialogViewModel(INameMismatchHelper nameMismatchHelper, CertificateValidationDetails certificateValidationDetails)
        {
            WarningText = nameMismatchHelper.GetWarningText(certificateValidationDetails);
            IgnoreWarningCommand = new RelayCommand(() => OkCommand.Execute(true));
            // Passes this view model as the owner argument, so the help dialog is shown under this
            // warning dialog.
            ShowCertificateValidationHelpCommand = new RelayCommand(() => nameMismatchHelper.ShowCertificateValidationHelp(this, certificateValidationDetails));
            AbortCommand = new RelayCommand(() => DialogResultCommand.Execute(false));
        }

        public ICommand IgnoreWarningCommand { get; }
        public ICommand AbortCommand { get; }
        public ICommand ShowCertificateValidationHelpCommand { get; }
        public string WarningText { get; }
    }
}
