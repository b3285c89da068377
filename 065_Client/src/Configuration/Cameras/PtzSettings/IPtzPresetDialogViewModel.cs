/*
 * Dialog view model for a camera's PTZ presets. It holds a preset list, a multi-selection, and
 * commands to go to, add, remove and refresh presets.
 */
namespace Client.Configuration.Cameras.PtzSettings
{
    using System.Collections.ObjectModel;
    using Telvonex.UI.Mvvm;
    using Common.Cameras.Data;
    using System.Windows.Input;

    public interface IPtzPresetDialogViewModel : IDialogViewModelBase
    {
        CameraDO SelectedCamera { get; set; }

        ICommand GotoPresetCommand { get; }

        ICommand AddPresetCommand { get; }

        ICommand RemovePresetsCommand { get; }

        ICommand RefreshPresetsCommand { get; }

        ObservableCollection<PresetViewModel> Presets { get; }

        /// <summary>
        /// Items are typed as object, so consumers must cast them before use.
        /// </summary>
        ObservableCollection<object> SelectedPresets { get; }
    }
}
