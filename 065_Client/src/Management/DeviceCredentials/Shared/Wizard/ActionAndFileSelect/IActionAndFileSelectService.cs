/*
 * Exposes the loaded CSV data and the file name, alongside BrowseAndLoadFile, which takes the host
 * view model.
 */
using Client.Common.CsvParser;
using Telvonex.UI.Mvvm;

namespace Client.Management.DeviceCredentials.Shared.Wizard.ActionAndFileSelect
{
    public interface IActionAndFileSelectService
    {
        CsvData CsvData { get; }

        string FileName { get; }

        void BrowseAndLoadFile(IViewModelBase hostViewModel);
    }
}
