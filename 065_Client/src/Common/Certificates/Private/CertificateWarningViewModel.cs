/*
 * Backs an in-page certificate warning whose outcome callers await. IsWarningIgnoredAsync creates
 * a TaskCompletionSource and waits on it, and the ignore and abort commands complete it with true
 * or false. Host and ServerCertificateId are settable, so the caller can fill them in before the
 * warning is shown. The help command passes both values to the help dialog.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.UI.Clipboard;
using Telvonex.UI.Mvvm;
using Client.Application.LogOn.CertificateValidation;

namespace Client.Common.Certificates.Private
{
    internal class CertificateWarningViewModel : ViewModelBase, ICertificateWarningViewModel
    {
        private readonly ViewService viewService;
        private readonly IClipboardService clipboardService;
        private TaskCompletionSource<bool> taskCompletionSource;

        /// <summary>
        /// The constructor is protected, so only this class or a derived one can create an
        /// instance.
        /// </summary>
        protected CertificateWarningViewModel(ViewService viewService, IClipboardService clipboardService)
        {
            this.viewService = viewService;
            this.clipboardService = clipboardService;

            IgnoreWarningCommand = new RelayCommand(AcceptCertificate);
            AbortCommand = new RelayCommand(Abort);
            ShowCertificateValidationHelpCommand = new RelayCommand(ShowCertificateValidationHelp);
        }

        public ICommand IgnoreWarningCommand { get; }

        public ICommand AbortCommand { get; }

        public ICommand ShowCertificateValidationHelpCommand { get; }

        public string Host { get => Get<string>(); set => Set(value); }

        public string ServerCertificateId { get => Get<string>(); set => Set(value); }

        public async Task<bool> IsWarningIgnoredAsync()
        {
            // Each call replaces the stored source, so the commands complete only the most recent
            // wait.
            taskCompletionSource = new TaskCompletionSource<bool>();
            return await taskCompletionSource.Task;
        }

        private void Abort()
        {
            // Has no effect before IsWarningIgnoredAsync, or once the result has already been set,
            // because the result can only be set once.
            taskCompletionSource?.TrySetResult(false);
        }

        private void AcceptCertificate()
        {
            // TrySetResult returns quietly if the result is already set, so clicking again after
            // either command changes nothing.
            taskCompletionSource?.TrySetResult(true);
        }

        private void ShowCertificateValidationHelp()
        {
            // Host fills the help view model's serverName parameter.
            var certificateValidationHelpDialogViewModel = new CertificateValidationHelpDialogViewModel(clipboardService, ServerCertificateId, Host);
            viewService.ShowDialog<CertificateValidationHelpDialogView>(this, certificateValidationHelpDialogViewModel);
        }
    }
}
