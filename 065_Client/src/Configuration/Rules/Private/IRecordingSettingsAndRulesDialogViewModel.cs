using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Controls.ServerSelection;

namespace Client.Configuration.Rules.Private
{
    /// <summary>
    /// The recording settings and rules dialog: the server whose settings are shown.
    /// </summary>
    public interface IRecordingSettingsAndRulesDialogViewModel : IDialogViewModelBase
    {
        IDialogServerSelectionControlViewModel ServerSelectionViewModel { get; }

        ServerId SelectedServerId { get; set; }
    }
}
