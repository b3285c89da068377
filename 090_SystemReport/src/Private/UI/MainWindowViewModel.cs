/*
 * View model for the report window. The user picks a folder, a file name, whether to include the
 * database and whether to open the folder afterwards. A single command toggles between generating
 * and cancelling. A non-null cts marks a running report: ExecuteAsync starts a report when cts is
 * null and cancels it otherwise. ClearDialog restores the idle state and sets cts to null; both
 * completion and cancellation reach it. The defaults are the Documents folder, a timestamped zip
 * name and opening the folder.
 */
namespace SystemReport.Private.UI
{
    using System;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using Telvonex.Core;
    using Telvonex.SystemReport.Utilities;
    using Telvonex.UI.Controls.Browse;
    using Telvonex.UI.Mvvm;
    using Properties;

    public class MainWindowViewModel : WindowViewModelBase
    {
        private readonly ViewModelOperationsService operations;
        private readonly IProductInformation productInformation;
        private readonly IFileSystemOperations fileSystemOperations;

        private CancellationTokenSource cts;

        public MainWindowViewModel(
            ViewModelOperationsService operations,
            IProductInformation productInformation,
            IFileSystemOperations fileSystemOperations,
            IViewService viewService)
        {
            this.operations = operations;
            this.productInformation = productInformation;
            this.fileSystemOperations = fileSystemOperations;

            // Allowing execution while already executing lets the same button be pressed during a
            // report to reach the cancel branch.
            GenerateReportCommand = new RelayCommandAsync(ExecuteAsync) { CanExecuteWhileExecuting = true };
            BrowserControlViewModel = new FolderBrowserControlViewModel(viewService);

            SetDefaultValues();
        }

        public IFolderBrowserControlViewModel BrowserControlViewModel { get; set; }

        public ICommand GenerateReportCommand { get; set; }

        public string FileName
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public bool OpenFolder
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public bool IncludeDb
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public int ProgressValue
        {
            get { return Get<int>(); }
            set { Set(value); }
        }

        public Visibility ProgressVisibility
        {
            get { return Get<Visibility>(); }
            set { Set(value); }
        }
        
        public bool IsEditingEnabled
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public string GenerateReportText
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        private async Task ExecuteAsync()
        {
            if (cts == null)
            {
                await GenerateReportAsync();
            }
            else
            {
                CancelReport();
            }
        }

        private async Task GenerateReportAsync()
        {
            cts = new CancellationTokenSource();
            // The local copy lets the code after the await tell whether cts still belongs to this
            // run. For example, if the user cancels and starts a new report before the first
            // returns, cts holds the new source, so the first run leaves the second run's dialog
            // alone.
            var source = cts;

            GenerateReportText = Resources.CancelReportText;
            ProgressVisibility = Visibility.Visible;
            IsEditingEnabled = false;

            // The path is read once at start; editing is disabled below, so the fields cannot
            // change mid-run.
            var filePath = Path.Combine(BrowserControlViewModel.Path, FileName);
            await operations.GenerateReportAsync(
                this, filePath, IncludeDb, OpenFolder,
                new Results<int>(progress => ProgressValue = progress), cts.Token);

            // Resets the dialog after the report completes or returns early, so the button shows
            // its generate text again, unless a newer report has started since.
            if (cts == source)
            {
                ClearDialog();
            }
        }

        private void CancelReport()
        {
            // The dialog is reset at once, without waiting for the report to stop; the pending
            // GenerateReportAsync later finds cts no longer equal to its source and skips its own
            // reset.
            cts.Cancel();
            ClearDialog();
        }

        private void ClearDialog()
        {
            GenerateReportText = Resources.GenerateReportText;
            // Setting cts to null returns ExecuteAsync to its start branch on the next press.
            cts = null;
            ProgressValue = 0;
            ProgressVisibility = Visibility.Collapsed;
            IsEditingEnabled = true;
        }

        private void SetDefaultValues()
        {
            // Personal is the user's Documents folder.
            BrowserControlViewModel.Path =
                Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            // The timestamp is taken once, when the window is built, so repeated reports in the
            // same session reuse this name unless the user edits it.
            FileName = fileSystemOperations.GetTimestampedFileName(
                productInformation.DefaultReportPrefix,
                DateTime.Now,
                ".zip",
                null,
                false);

            OpenFolder = true;

            // ClearDialog doubles as the initial idle state: generate text, hidden progress and
            // editing enabled.
            ClearDialog();
        }
    }
}
