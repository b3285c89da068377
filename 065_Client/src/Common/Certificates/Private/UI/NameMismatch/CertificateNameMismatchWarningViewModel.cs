/*
 * Non-dialog form of the name-mismatch warning that lets other code await the user's decision.
 * Abort and Ignore complete one shared TaskCompletionSource with false or true, and
 * IsWarningIgnoredAsync returns that result. The warning text and the help dialog come from the
 * name-mismatch helper, with this view model passed as the help dialog's owner.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.ClientCommunication.Connection;
using Telvonex.UI.Mvvm;
using Client.Application.LogOn.CertificateValidation;

namespace Client.Common.Certificates.Private.UI.NameMismatch
{
    internal class CertificateNameMismatchWarningViewModel : ViewModelBase, ICertificateWarningViewModel, ICertificateWarningWaiter
    {
        /// <summary>
        /// Completed at most once, by the first Abort or Ignore. Nothing in this class faults or
        /// cancels it, so awaiting it can only end with a decision.
        /// </summary>
        private readonly TaskCompletionSource<bool> hasIgnoredWarningTask = new TaskCompletionSource<bool>();

        public CertificateNameMismatchWarningViewModel(CertificateValidationDetails certificateValidationDetails, INameMismatchHelper nameMismatchHelper)
        {
            WarningText = nameMismatchHelper.GetWarningText(certificateValidationDetails);
            ShowCertificateValidationHelpCommand = new RelayCommand(() => nameMismatchHelper.ShowCertificateValidationHelp(this, certificateValidationDetails));
            // Only the first of Abort or Ignore counts; later clicks have no effect.
            AbortCommand = new RelayCommand(() => hasIgnoredWarningTask.TrySetResult(false));
            IgnoreWarningCommand = new RelayCommand(() => hasIgnoredWarningTask.TrySetResult(true));
        }

        public ICommand AbortCommand { get; }
        public ICommand ShowCertificateValidationHelpCommand { get; }
        public string WarningText { get; }
        public ICommand IgnoreWarningCommand { get; }

        public async Task<bool> IsWarningIgnoredAsync()
        {
            // Every caller gets the same stored result, whether it starts waiting before or after
            // the click. The await does not finish until Abort or Ignore runs.
            return await hasIgnoredWarningTask.Task;
        }
    }
}
