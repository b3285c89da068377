/*
 * Dialog view model that joins the file page and device page into one wizard and gives callers a
 * single surface. Its events and most properties pass straight through to the two page view
 * models. One WizardDataRoot holds the device and server rows and the selected server index. It is
 * shared with the wizard control and, through AssignDeviceAndServerData, with every device row.
 * Finishing or cancelling the wizard closes the dialog with true or false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Wizard;
using Client.Management.ExportImport.Internal.Import.DeviceSelectPage;
using Client.Management.ExportImport.Internal.Import.FileSelectPage;
using Client.Properties;

namespace Client.Management.ExportImport.Internal.Import
{
    internal class ImportDevicesWizardDialogViewModel
        : DialogViewModelBase,
          IImportDevicesWizardDialogViewModel
    {
        private readonly IFileSelectPageViewModel fileSelectPageViewModel;
        private readonly IDeviceSelectPageViewModel deviceSelectPageViewModel;
        private readonly IWizardControlViewModelProvider<WizardDataRoot> wizardControlViewModelProvider;
        /// <summary>
        /// Created once here and handed to the wizard control; the device rows read the selected
        /// index from this same instance.
        /// </summary>
        private readonly WizardDataRoot wizardData;

        public ImportDevicesWizardDialogViewModel(
            IFileSelectPageViewModel fileSelectPageViewModel,
            IDeviceSelectPageViewModel deviceSelectPageViewModel,
            IWizardControlViewModelProvider<WizardDataRoot> wizardControlViewModelProvider)
        {
            this.fileSelectPageViewModel = fileSelectPageViewModel;
            this.deviceSelectPageViewModel = deviceSelectPageViewModel;
            this.wizardControlViewModelProvider = wizardControlViewModelProvider;
            this.wizardData = new WizardDataRoot();

            // Page order is file selection first, then device selection.
            WizardControlViewModel = wizardControlViewModelProvider.Provide(
                wizardData,
                new IWizardPage<WizardDataRoot>[] { fileSelectPageViewModel, deviceSelectPageViewModel },
                CompleteWizard,
                CancelWizard);
        }

        /// <summary>
        /// Subscriptions are forwarded, so a handler added here lives on the page view model
        /// itself.
        /// </summary>
        public event EventHandler<BrowseFileEventArgs> OnBrowseFile
        {
            add => fileSelectPageViewModel.OnBrowseFile += value;
            remove => fileSelectPageViewModel.OnBrowseFile -= value;
        }

        public event EventHandler<PassPhraseEventArgs> OnPassPhraseEntered
        {
            add => fileSelectPageViewModel.OnPassPhraseEntered += value;
            remove => fileSelectPageViewModel.OnPassPhraseEntered -= value;
        }

        public event EventHandler OnRequestToPerformImport
        {
            add => deviceSelectPageViewModel.OnRequestToPerformImport += value;
            remove => deviceSelectPageViewModel.OnRequestToPerformImport -= value;
        }

        public string Title => Resources.DeviceImport_Wizard_Title;

        public Func<Task> RequestPerformImportAsync
        {
            get => deviceSelectPageViewModel.RequestPerformImportAsync;
            set => deviceSelectPageViewModel.RequestPerformImportAsync = value;
        }

        /// <summary>
        /// Setting the status runs the file page's setter, with its status line update, box focus
        /// or automatic move to the next page.
        /// </summary>
        public FileReadStatus FileReadStatus
        {
            get => fileSelectPageViewModel.FileReadStatus;
            set => fileSelectPageViewModel.FileReadStatus = value;
        }

        public IWizardControlViewModel<WizardDataRoot> WizardControlViewModel { get; }

        public int ServerSelectedIndex
        {
            get => wizardData.ServerSelectedIndex;
            set => wizardData.ServerSelectedIndex = value;
        }

        /// <summary>
        /// Takes only rows that are checked and selectable for the current server, sorted by the
        /// default string comparer. Example: rows "B" (checked, free) and "A" (checked, already
        /// present on the selected server) give ["B"]. With no device list the result is empty.
        /// </summary>
        public List<string> MacAddressesOfSelectedDevicesSorted
        {
            get
            {
                var list = wizardData?.DataDevices
                               ?.Where(x => x.IsChecked && x.RowIsSelectable)
                               .Select(x => x.MacAddress)
                               .ToList()
                    ?? new List<string>();
                list.Sort();
                return list;
            }
        }

        public bool AutoSelectDeviceWhenFinished
        {
            get => deviceSelectPageViewModel.AutoSelectDeviceWhenFinished;
            set => deviceSelectPageViewModel.AutoSelectDeviceWhenFinished = value;
        }

        public void UpdateFileNameText(string fileName) => fileSelectPageViewModel.UpdateFileNameText(fileName);

        public void AssignDeviceAndServerData(
            List<WizardDataDevice> dataDevices,
            List<WizardDataServer> dataServers)
        {
            wizardData.DataDevices = dataDevices;
            wizardData.DataServers = dataServers;

            // Each row gets a closure that reads the index live, so a server change alters
            // RowIsSelectable without reassigning rows; the device list must not be null here.
            foreach (var deviceData in wizardData.DataDevices)
            {
                deviceData.GetSelectedServerIndex = () => wizardData.ServerSelectedIndex;
            }
        }

        /// <summary>
        /// Both callbacks close the dialog through the base class command, with false on cancel and
        /// true on finish.
        /// </summary>
        private void CancelWizard() => DialogResultCommand.Execute(false);

        private void CompleteWizard() => DialogResultCommand.Execute(true);
    }
}
