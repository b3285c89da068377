using Telvonex.UI.Mvvm;

namespace Client.Application.ConnectionFileSettingsExport.Private
{
    /// <summary>
    /// The connection file settings export dialog: holds the export view model it shows.
    /// </summary>
    internal interface IConnectionFileSettingsDialogViewModel : IDialogViewModelBase
    {
        ConnectionFileSettingsExportViewModel ConnectionFileSettingsExportViewModel { get; }
    }
}
