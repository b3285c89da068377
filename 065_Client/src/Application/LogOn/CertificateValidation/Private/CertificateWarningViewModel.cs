/*
 * Presents the certificate warning as an embedded view model rather than a modal dialog. A caller
 * sets Host and ServerCertificateId, then awaits IsWarningIgnoredAsync, which completes with true
 * on ignore and false on abort. The help command opens the same help dialog that the modal warning
 * uses.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using CA.Core.Common;
using Client.Common;

namespace Client.Application.LogOn.CertificateValidation.Private
{
    internal class CertificateWarningViewModel : ViewModelBase, ICertificateWarningViewModel
    {
        private readonly ViewService viewService;
        private readonly IClipboardService clipboardService;
        /// <summary>
        /// Replaced on every IsWarningIgnoredAsync call; the ignore and abort handlers complete
        /// whichever instance is current.
        /// </summary>
        private TaskCompletionSource<bool> taskCompletionSource;

        public CertificateWarningViewModel(ViewService viewService, IClipboardService clipboardService)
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

        public string Host
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public string ServerCertificateId
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Must run before either command fires, because both handlers complete this source. A new
        /// call replaces the source, so only the latest awaiter is completed.
        /// </summary>
        public async Task<bool> IsWarningIgnoredAsync()
        {
            taskCompletionSource = new TaskCompletionSource<bool>();
            var result = await taskCompletionSource.Task;
            return result;
        }

        private void Abort()
        {
            // Completes the pending wait with false, which means the user does not continue.
            taskCompletionSource.SetResult(false);
        }

        private void AcceptCertificate()
        {
            // Completes the pending wait with true, which means the warning is ignored.
            taskCompletionSource.SetResult(true);
        }

        private void ShowCertificateValidationHelp()
        {
            var viewModel = new CertificateValidationHelpDialogViewModel(clipboardService, ServerCertificateId, Host);
            viewService.ShowDialog<CertificateValidationHelpDialogView>(this, viewModel);
        }
    }
}
