using Telvonex.UI.Mvvm;

namespace Client.Application.BodyWornSettingsExport.Private
{
    /// <summary>
    /// The body worn settings export dialog: holds the export view model it shows.
    /// </summary>
    internal interface IBodyWornSettingsDialogViewModel : IDialogViewModelBase
    {
        BodyWornSettingsExportViewModel BodyWornSettingsExportViewModel { get; }
    }
}
