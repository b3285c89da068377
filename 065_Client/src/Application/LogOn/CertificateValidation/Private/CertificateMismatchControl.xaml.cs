/*
 * WPF control and view model that turn a certificate-mismatch prompt into an awaitable answer.
 * GetResultAsync stores the host for binding and returns a task. That task completes when the user
 * invokes one of the two commands: ignoring the warning completes it with true, and aborting the
 * login completes it with false.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Controls.ServerSelection;

namespace Client.Application.LogOn.CertificateValidation.Private
{
    public partial class CertificateMismatchControl : UserControl
    {
        public CertificateMismatchControl()
        {
            InitializeComponent();
        }
    }

    public class CertificateMismatchControlViewModel : ViewModelBase, ICertificateMismatchControlViewModel
    {
        /// <summary>
        /// Holds the pending answer for the latest GetResultAsync call; it stays null until the
        /// first call.
        /// </summary>
        private System.Threading.Tasks.TaskCompletionSource<bool> taskCompletionSource;

        public CertificateMismatchControlViewModel()
        {
            IgnoreWarningCommand = new RelayCommand(this.IgnoreWarning);
            AbortLoginCommand = new RelayCommand(this.AbortLogin);
        }

        public ICommand IgnoreWarningCommand { get; }

        public ICommand AbortLoginCommand { get; }

        public string Host { get { return Get<string>(); } set { Set(value); } }

        public System.Threading.Tasks.Task<bool> GetResultAsync(string host)
        {
            Host = host;
            // A fresh source per call lets the same view model serve later prompts, each with its
            // own task.
            this.taskCompletionSource = new System.Threading.Tasks.TaskCompletionSource<bool>();
            return this.taskCompletionSource.Task;
        }

        /// <summary>
        /// Only the first call per GetResultAsync counts; a call before GetResultAsync has no
        /// effect.
        /// </summary>
        private void AbortLogin()
        {
            this.taskCompletionSource?.TrySetResult(false);
        }

        private void IgnoreWarning()
        {
            this.taskCompletionSource?.TrySetResult(true);
        }
    }
}
