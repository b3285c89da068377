/*
 * Certificate warning view model that lets a caller await the user's choice. IsWarningIgnoredAsync
 * starts a fresh wait, and the ignore and cancel commands complete it with true or false. A third
 * command opens the help dialog with the current host and certificate ID. Host and
 * ServerCertificateId are settable, so a caller can fill them before the wait starts.
 */
using Telvonex.UI.Mvvm;
using Client.Application.LogOn.CertificateValidation;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Client.Common.UI.Dialogs
{
    public class CertificateWarningViewModel : ViewModelBase, ICertificateWarningViewModel
    {
        private readonly ViewService viewService;
        private readonly IClipboardService clipboardService;

        /// <summary>
        /// Null until the first IsWarningIgnoredAsync call; each call replaces it with a new
        /// source.
        /// </summary>
        private TaskCompletionSource<bool> taskCompletionSource;

        public CertificateWarningViewModel(ViewService viewService, IClipboardService clipboardService)
        {
            this.viewService = viewService;
            this.clipboardService = clipboardService;
            IgnoreWarningCommand = new RelayCommand(AcceptCertificate);
            CancelCommand = new RelayCommand(Abort);
            ShowCertificateValidationHelpCommand = new RelayCommand(ShowCertificateValidationHelp);
        }

        public ICommand IgnoreWarningCommand { get; }

        public ICommand CancelCommand { get; }

        public ICommand ShowCertificateValidationHelpCommand { get; }

        public string Host
        {
            get => Get<string>();
            set => Set(value);
        }

        public string ServerCertificateId
        {
            get => Get<string>();
            set => Set(value);
        }

        public async Task<bool> IsWarningIgnoredAsync()
        {
            // A new source per call lets the same view model serve later warnings; the await
            // finishes only when a command sets the result.
            taskCompletionSource = new TaskCompletionSource<bool>();
            return await taskCompletionSource.Task;
        }

        /// <summary>
        /// Only the first command for one wait counts; a command before any wait has no effect.
        /// </summary>
        private void Abort()
        {
            taskCompletionSource?.TrySetResult(false);
        }

        private void AcceptCertificate()
        {
            // TrySetResult returns false instead of throwing once the task already has a result,
            // so repeated clicks have no further effect.
            taskCompletionSource?.TrySetResult(true);
        }

        private void ShowCertificateValidationHelp()
        {
            var certificateValidationHelpViewModel = new CertificateValidationHelpDialogViewModel(clipboardService, ServerCertificateId, Host);
            viewService.ShowDialog<CertificateValidationHelpDialog>(this, certificateValidationHelpViewModel);
        }
    }
}
