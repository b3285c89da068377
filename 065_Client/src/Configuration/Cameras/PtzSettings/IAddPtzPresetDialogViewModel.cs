/*
 * Dialog state for naming a PTZ preset and flagging whether that name already exists.
 */
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Cameras.PtzSettings
{
    public interface IAddPtzPresetDialogViewModel : IDialogViewModelBase
    {
        string PresetName { get; set; }

        bool PresetExists { get; set; }
    }
}
