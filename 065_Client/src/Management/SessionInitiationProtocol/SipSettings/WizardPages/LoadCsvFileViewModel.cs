/*
 * Lets the user opt into a CSV file and load it through the view service's open-file dialog,
 * turning it into a CsvManager built with the wizard's device cache. ApplyWizardDataToPageAsync
 * takes the manager, cache and input states from the shared wizard state. BrowseAndLoadFile reads
 * and parses the chosen file and reports read and format errors in a message box.
 * AppendToWizardData stores the manager only while the checkbox is checked. A null manager is what
 * makes the mapping page skip and the action plan page use its non-CSV columns.
 */
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Common.CsvParser;
using Client.Common.UI.Wizard;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Management.SessionInitiationProtocol.CsvHandling;
using Client.Properties;
using System;
using System.IO;
using System.Security;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace Client.Management.SessionInitiationProtocol.SipSettings.WizardPages
{
    public class LoadCsvFileViewModel : WizardPageViewModelBase<SipConfigurationWizardState>, ILoadCsvFileViewModel
    {
        private readonly IViewService viewService;
        private readonly ICsvParser csvParser;

        private CsvManager csvManager;
        private IDeviceCache deviceCache;
        private ParameterInputStates inputStates;

        public LoadCsvFileViewModel(IViewService viewService, ICsvParser csvParser)
        {
            this.viewService = viewService;
            this.csvParser = csvParser;

            BrowseFileCommand = new RelayCommand(BrowseAndLoadFile);
        }

        public override string Title => Resources.Sip_SettingsWizardPage_LoadCsvFile_Title;

        /// <summary>
        /// Next is allowed with no CSV file, or with one once a file has loaded.
        /// </summary>
        public override bool CanNavigateToNext => !UseCsvChecked || csvManager != null;

        public string UseCsvLabel => Resources.Sip_SettingsWizardPage_UseCsvFile;

        private bool useCsvChecked = false;

        public bool UseCsvChecked
        {
            get => useCsvChecked;
            set
            {
                useCsvChecked = value;
                // Refreshes all bindings, so the file path, browse button and file name appear or
                // collapse with the checkbox.
                NotifyAllPropertiesChanged();
            }
        }

        public string FilePathLabel => Resources.Sip_SettingsWizardPage_File;

        public Visibility FilePathLabelVisible => UseCsvChecked ? Visibility.Visible : Visibility.Collapsed;

        public string BrowseLabel => Resources.Sip_SettingsWizardPage_Browse;

        public Visibility BrowseVisible => UseCsvChecked ? Visibility.Visible : Visibility.Collapsed;

        public ICommand BrowseFileCommand { get; }

        public string FileNameText { get; set; }

        public Visibility FileNameTextVisible => UseCsvChecked ? Visibility.Visible : Visibility.Collapsed;

        public override Task ApplyWizardDataToPageAsync(SipConfigurationWizardState wizardState, WizardDirection direction)
        {
            csvManager = wizardState.CsvManager;
            deviceCache = wizardState.DeviceCache;
            inputStates = wizardState.InputStates;

            // A manager carried in from the state keeps the file name shown earlier; without one,
            // the name is cleared.
            if (csvManager == null)
            {
                FileNameText = string.Empty;
            }

            return Task.CompletedTask;
        }

        public override void AppendToWizardData(SipConfigurationWizardState wizardState, WizardDirection direction)
        {
            // Unchecking the box drops the manager from the state, but the field keeps it, so
            // checking again restores it.
            wizardState.CsvManager = UseCsvChecked ? csvManager : null;
        }

        private void BrowseAndLoadFile()
        {
            // The filter pairs labels with patterns: CSV files first, then all files.
            var settings = new OpenFileDialogSettings()
            {
                Title = Resources.Sip_Settings_OpenCsvFileDialog_Title,
                DefaultExt = ".csv",
                Filter = "CSV|*.csv|" + Resources.FileFilter_All_Files + "|*.*",
                RestoreDirectory = true
            };

            // Only a true result counts; cancelling leaves the current file and manager untouched.
            if (viewService.ShowOpenFileDialog(this, settings) == true)
            {
                var fileContents = TryReadFile(settings.FileName);

                if (fileContents == null)
                {
                    viewService.ShowMessageBox(Resources.Sip_Settings_CsvFileReadErrorPopup_Message, Resources.Sip_Settings_CsvFileReadErrorPopup_Caption, MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }

                var csvData = csvParser.Parse(fileContents);

                if (csvData == null)
                {
                    viewService.ShowMessageBox(Resources.Sip_Settings_CsvFormatErrorPopup_Message, Resources.Sip_Settings_CsvFormatErrorPopup_Caption, MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }

                // A new manager replaces any earlier one, and the earlier column mapping goes with
                // it.
                csvManager = new CsvManager(deviceCache, csvData);

                FileNameText = settings.FileName;
                // Any CSV column selections recorded in the shared input states are discarded when
                // a new file loads.
                inputStates.DiscardAllSelectionsOfCsvColumnsToUse();
                NotifyAllPropertiesChanged();
            }
        }

        /// <summary>
        /// Returns the file's bytes, or logs and returns null when the read throws one of the
        /// caught exception types; any other exception propagates to the caller.
        /// </summary>
        private static byte[] TryReadFile(string fileName)

        {
            byte[] fileContents = null;

            try
            {
                fileContents = File.ReadAllBytes(fileName);
            }
            catch (ArgumentNullException e)
            {
                Log.Info(e);
            }
            catch (EncoderFallbackException e)
            {
                Log.Info(e);
            }
            catch (DirectoryNotFoundException e)
            {
                Log.Info(e);
            }
            catch (IOException e)
            {
                Log.Info(e);
            }
            catch (UnauthorizedAccessException e)
            {
                Log.Info(e);
            }
            catch (SecurityException e)
            {
                Log.Info(e);
            }

            return fileContents;
        }
    }
}
