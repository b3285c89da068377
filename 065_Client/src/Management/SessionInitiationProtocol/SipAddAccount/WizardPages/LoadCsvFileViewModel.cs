/*
 * First wizard page, which lets the user save a CSV template and choose a CSV file whose parsed
 * content becomes the per-device account data. Both actions run through RelayCommands that open a
 * file dialog via the view service, do the file I/O here, and leave the content to
 * ISipAddAccountCsvManager. The parsed dictionary held in newAccountData enables the Next button
 * and is written back to the wizard state; any failure clears it and sets a message for the user.
 * Every path except a cancelled open dialog ends with one NotifyAllPropertiesChanged call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Wizard;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Management.SessionInitiationProtocol.CsvHandling;
using Client.Management.SessionInitiationProtocol.SipAddAccount;
using Client.Properties;

namespace Client.Management.SessionInitiationProtocol.SipAddAccount.WizardPages
{
    public class LoadCsvFileViewModel : WizardPageViewModelBase<SipAddAccountWizardState>
    {
        private readonly IViewService viewService;
        private readonly ISipAddAccountCsvManager sipAddAccountCsvManager;
        /// <summary>
        /// Null means that no valid file is loaded, which keeps Next disabled.
        /// </summary>
        private IDictionary<DeviceViewModel, IList<SipAddAccountParameters>> newAccountData;

        public LoadCsvFileViewModel(IViewService viewService, ISipAddAccountCsvManager sipAddAccountCsvManager)
        {
            this.viewService = viewService;
            this.sipAddAccountCsvManager = sipAddAccountCsvManager;

            this.GenerateTemplateCommand = new RelayCommand(this.GenerateTemplate);
            this.BrowseAndLoadFileCommand = new RelayCommand(this.BrowseAndLoadFile);
        }

        public override string Title => Resources.Sip_AddAccounts_LoadCsvFile_Title;
        public string FilePathLabel => Resources.Sip_AddAccounts_LoadCsvFile_FilePathLabel;
        public string BrowseButtonLabel => Resources.Sip_AddAccounts_LoadCsvFile_BrowseButtonLabel;
        public string GenerateTemplateButtonLabel => Resources.Sip_AddAccounts_LoadCsvFile_GenerateTemplateButtonLabel;

        public override bool CanNavigateToNext => this.newAccountData != null;

        public ICommand GenerateTemplateCommand { get; }
        public ICommand BrowseAndLoadFileCommand { get; }

        public string GenerateTemplateResultText { get; set; }
        public string FilePath { get; set; }
        public string BrowseAndLoadFileResultText { get; set; }

        /// <summary>
        /// Because the page adopts the state's value, Next is enabled on entry only if the state
        /// already holds data.
        /// </summary>
        public override Task ApplyWizardDataToPageAsync(SipAddAccountWizardState wizardState, WizardDirection direction)
        {
            this.newAccountData = wizardState.NewAccountData;
            return Task.CompletedTask;
        }

        /// <summary>
        /// This writes null if the last load attempt failed.
        /// </summary>
        public override void AppendToWizardData(SipAddAccountWizardState wizardState, WizardDirection direction)
        {
            wizardState.NewAccountData = this.newAccountData;
        }

        private void GenerateTemplate()
        {
            var saveFileDialogSettings = new SaveFileDialogSettings
            {
                Title = Resources.Sip_AddAccounts_LoadCsvFile_SaveTemplateTitle,
                FileName = "sip-add-accounts.csv",
                DefaultExt = ".csv",
                Filter = "CSV|*.csv|" + Resources.FileFilter_All_Files + "|*.*",
                RestoreDirectory = true
            };

            bool? saveFileDialogResult = this.viewService.ShowSaveFileDialog(this, saveFileDialogSettings);
            // A null or false result clears the previous result message and writes no file.
            if (saveFileDialogResult != true)
            {
                this.GenerateTemplateResultText = string.Empty;
                this.NotifyAllPropertiesChanged();
                return;
            }

            // The template content is produced only after a target file has been chosen.
            byte[] fileContent = this.sipAddAccountCsvManager.GenerateTemplateFileContent();

            bool fileSaved;
            // Only the listed exception types turn into the generic failure message; any other
            // type propagates out of the command.
            try
            {
                File.WriteAllBytes(saveFileDialogSettings.FileName, fileContent);
                fileSaved = true;
            }
            catch (ArgumentNullException)
            {
                fileSaved = false;
            }
            catch (PathTooLongException)
            {
                fileSaved = false;
            }
            catch (DirectoryNotFoundException)
            {
                fileSaved = false;
            }
            catch (IOException)
            {
                fileSaved = false;
            }
            catch (UnauthorizedAccessException)
            {
                fileSaved = false;
            }
            catch (SecurityException)
            {
                fileSaved = false;
            }

            // On success the message includes the chosen path.
            this.GenerateTemplateResultText = fileSaved
                ? string.Format(
                    CultureInfo.CurrentCulture,
                    Resources.Sip_AddAccounts_LoadCsvFile_TemplateWasSavedTo,
                    saveFileDialogSettings.FileName)
                : Resources.Sip_AddAccounts_LoadCsvFile_FailedToSaveTemplate;

            this.NotifyAllPropertiesChanged();
        }

        private void BrowseAndLoadFile()
        {
            var openFileDialogSettings = new OpenFileDialogSettings
            {
                Title = Resources.Sip_AddAccounts_OpenCsvFileDialog_Title,
                DefaultExt = ".csv",
                Filter = "CSV|*.csv|" + Resources.FileFilter_All_Files + "|*.*",
                RestoreDirectory = true
            };

            bool? openFileDialogResult = this.viewService.ShowOpenFileDialog(this, openFileDialogSettings);
            // Cancelling leaves FilePath, the loaded data and the message untouched and raises no
            // notification.
            if (openFileDialogResult != true)
            {
                return;
            }

            // FilePath is set before reading, so the chosen path is shown even when loading fails.
            this.FilePath = openFileDialogSettings.FileName;

            byte[] fileContent;
            try
            {
                fileContent = File.ReadAllBytes(openFileDialogSettings.FileName);
            }
            catch (ArgumentNullException)
            {
                fileContent = null;   
            }
            catch (EncoderFallbackException)
            {
                fileContent = null;
            }
            catch (DirectoryNotFoundException)
            {
                fileContent = null;
            }
            catch (IOException)
            {
                fileContent = null;
            }
            catch (UnauthorizedAccessException)
            {
                fileContent = null;
            }
            catch (SecurityException)
            {
                fileContent = null;
            }

            // A read failure also discards data from an earlier successful load, which disables
            // Next.
            if (fileContent == null)
            {
                this.newAccountData = null;
                this.BrowseAndLoadFileResultText = Resources.Sip_AddAccounts_LoadCsvFile_FailedToLoadFile;
                this.NotifyAllPropertiesChanged();
                return;
            }

            try
            {
                // Success clears any earlier error message; parse failures are mapped to specific
                // messages below, and any other exception propagates.
                this.newAccountData = this.sipAddAccountCsvManager.GenerateNewAccountData(fileContent);
                this.BrowseAndLoadFileResultText = string.Empty;
            }
            catch (CsvParseException)
            {
                this.newAccountData = null;
                this.BrowseAndLoadFileResultText = Resources.Sip_AddAccounts_LoadCsvFile_FileIsNotCsv;
            }
            catch (CsvMissingColumnException ex)
            {
                this.newAccountData = null;
                this.BrowseAndLoadFileResultText = string.Format(
                    CultureInfo.CurrentCulture,
                    Resources.Sip_AddAccounts_LoadCsvFile_ColumnXMissing,
                    ex.ColumnHeader);
            }
            catch (CsvCellParseException ex)
            {
                this.newAccountData = null;
                // The message shows Row + 1 and Column + 1, so an exception with Row 0 and Column
                // 2 passes 1 and 3 to the format.
                this.BrowseAndLoadFileResultText = string.Format(
                    CultureInfo.CurrentCulture,
                    Resources.Sip_AddAccounts_LoadCsvFile_CellCouldNotBeParsed,
                    ex.CsvCellContent,
                    ex.Row + 1,
                    ex.Column + 1);
            }

            this.NotifyAllPropertiesChanged();
        }
    }
}
