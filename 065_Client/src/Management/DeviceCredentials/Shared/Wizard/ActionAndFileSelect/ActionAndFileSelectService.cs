/*
 * Lets the user pick a CSV file, reads its bytes and parses them. It exposes the chosen file name
 * and the parsed CsvData for the wizard's later pages. A read or parse failure is reported in a
 * message box and clears both properties, so a non-null CsvData always comes with the file it was
 * parsed from.
 */
using System.Windows;
using Telvonex.UI.Mvvm;
using Client.Common.CsvParser;
using Client.Management.DeviceCredentials.Shared.Wizard.CsvColumnSelect;

namespace Client.Management.DeviceCredentials.Shared.Wizard.ActionAndFileSelect
{
    internal class ActionAndFileSelectService : IActionAndFileSelectService
    {
        private readonly IViewService viewService;
        private readonly ICsvParser csvParser;
        private readonly IFileReader fileReader;

        public ActionAndFileSelectService(IViewService viewService, ICsvParser csvParser, IFileReader fileReader)
        {
            this.viewService = viewService;
            this.csvParser = csvParser;
            this.fileReader = fileReader;

            // CsvData starts null and stays null until a file is both read and parsed.
            this.CsvData = null;
        }

        public CsvData CsvData { get; private set; }
        public string FileName { get; private set; }

        public void BrowseAndLoadFile(IViewModelBase hostViewModel)
        {
            var fileSettings = new OpenFileDialogSettings()
            {
                Title = Client.Properties.Resources.DeviceCredentialsProvide_OpenCsvFile,
                DefaultExt = ".csv",
                Filter = "CSV|*.csv|" + Client.Properties.Resources.FileFilter_All_Files + "|*.*",
                RestoreDirectory = true
            };

            var browseDialogShown = this.viewService.ShowOpenFileDialog(hostViewModel, fileSettings);
            // A cancelled or closed dialog (false or null) returns early, leaving any earlier file
            // name and data in place.
            if (browseDialogShown != true)
            {
                return;
            }

            // The name is stored before reading; if reading or parsing then fails,
            // HandleFileInvalid clears it again.
            this.FileName = fileSettings.FileName;

            var result = this.fileReader.TryReadFile(this.FileName);
            // A null result means the file could not be read.
            if (result == null)
            {
                this.viewService.ShowMessageBox(
                        Client.Properties.Resources.DeviceCredentialsAdjustProvide_FailedToReadFile,
                        Client.Properties.Resources.DeviceCredentialsAdjustProvide_FileReadError,
                        MessageBoxButton.OK,
                        MessageBoxImage.Hand);
                this.HandleFileInvalid();
            }
            else
            {
                this.CsvData = this.csvParser.Parse(result);

                if (this.CsvData == null)
                {
                    this.viewService.ShowMessageBox(
                        Client.Properties.Resources.DeviceCredentialsAdjustProvide_LoadedFileIsNotOnCsvFormat,
                        Client.Properties.Resources.DeviceCredentialsAdjustProvide_CsvFileError,
                        MessageBoxButton.OK,
                        MessageBoxImage.Hand);
                    this.HandleFileInvalid();
                }
            }
        }

        /// <summary>
        /// Resets both properties together, so callers never see a file name without its data.
        /// </summary>
        private void HandleFileInvalid()
        {
            this.FileName = null;
            this.CsvData = null;
        }
    }
}
