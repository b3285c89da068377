/*
 * View model for the wizard's first page, where the user chooses between the manual method and the
 * CSV file method. Browsing goes through the injected file-select service, which holds the loaded
 * CsvData and file name. The page then copies the file name and refreshes its bindings. Next is
 * allowed in manual mode, and in file mode only once CsvData is non-null. On leaving the page,
 * AppendToWizardData writes the chosen method and the service's CsvData into the shared
 * WizardState, which the later pages read.
 */
using Client.Common.UI.Wizard;
using Client.Management.DeviceCredentials.Shared.Wizard;
using Client.Management.DeviceCredentials.Shared.Wizard.ActionAndFileSelect;
using Client.Properties;
using Telvonex.UI.Mvvm;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.Threading;

namespace Client.Management.DeviceCredentials.Provide.Private.Wizard.ActionAndFileSelect
{
    internal class ActionAndFileSelectControlViewModel : WizardPageViewModelBase<WizardState>, IActionAndFileSelectControlViewModel
    {
        private readonly IActionAndFileSelectService actionAndFileSelectService;

        public ActionAndFileSelectControlViewModel(
            IActionAndFileSelectService actionAndFileSelectService)
        {
            this.actionAndFileSelectService = actionAndFileSelectService;

            // Manual is the default, so a fresh page can move on without any file.
            MethodType = MethodType.Manual;
            BrowseFileCommand = new RelayCommand(BrowseAndLoadFile);
        }

        public override string Title => Resources.DeviceCredentialsProvide_SelectMethod;
        public string MethodText => Resources.DeviceCredentialsAdjustProvide_Method;
        public string OperateOnSelectedDevicesText => Resources.DeviceCredentialsAdjustProvide_OperateOnSelectedDevices;
        public string OperateBasedOnCsvFileText => Resources.DeviceCredentialsAdjustProvide_OperateBasedOnCsvFile;
        public string FileText => Resources.DeviceCredentialsAdjustProvide_File;
        public string BrowseButtonText => Resources.DeviceCredentialsAdjustProvide_Browse;

        public MethodType MethodType
        {
            get => Get<MethodType>();
            set
            {
                Set(value);
                // The full refresh is needed because FileBrowseVisibility and CanNavigateToNext
                // are computed from MethodType and raise no notification of their own.
                NotifyAllPropertiesChanged();
            }
        }

        public Visibility FileBrowseVisibility
            => MethodType == MethodType.File
            ? Visibility.Visible
            : Visibility.Collapsed;

        /// <summary>
        /// Example: after switching to File, Next stays disabled until a browse leaves CsvData
        /// non-null. Any other enum value blocks Next.
        /// </summary>
        public override bool CanNavigateToNext
            => MethodType switch
            {
                MethodType.Manual => true,
                MethodType.File => actionAndFileSelectService.CsvData != null,
                _ => false
            };

        public ICommand BrowseFileCommand { get; }
        /// <summary>
        /// Plain auto-property with no notification; BrowseAndLoadFile refreshes all properties
        /// after setting it.
        /// </summary>
        public string FileNameText { get; set; }

        /// <summary>
        /// Nothing is read from the state on entry, so the page keeps its own MethodType when the
        /// user comes back to it.
        /// </summary>
        public override Task ApplyWizardDataToPageAsync(WizardState wizardState, WizardDirection direction)
        {
            return TaskBuilder.FromIsCompleted();
        }

        public override void AppendToWizardData(WizardState wizardState, WizardDirection direction)
        {
            wizardState.MethodType = MethodType;
            // CsvData is copied even in Manual mode, so a file loaded before switching back to
            // Manual still reaches the state.
            wizardState.CsvData = actionAndFileSelectService.CsvData;
        }

        private void BrowseAndLoadFile()
        {
            // The service receives this view model and updates its CsvData and FileName. A null
            // FileName is shown as empty text.
            actionAndFileSelectService.BrowseAndLoadFile(this);
            FileNameText = actionAndFileSelectService.FileName ?? "";
            NotifyAllPropertiesChanged();
        }
    }
}
