/*
 * Collects a name for a new PTZ preset, limited to the camera's preset name length, and confirms
 * the dialog with a true result on OK. If the supplied lookup reports that the name already
 * exists, the user is asked whether to go on. Answering No keeps the dialog open; otherwise
 * PresetExists is set so the caller can see the name was already taken.
 */
using System;
using System.Globalization;
using System.Windows;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common.Cameras.Data;
using Client.Common.Telemetering;
using Client.Properties;

namespace Client.Configuration.Cameras.PtzSettings;

public class AddPtzPresetDialogViewModel : DialogViewModelBase, IAddPtzPresetDialogViewModel
{
    private readonly IViewService viewService;
    private readonly Func<string, bool> presetExistsFunc;

    public AddPtzPresetDialogViewModel(IViewService viewService, CameraModel camera, Func<string, bool> presetExistsFunc)
    {
        this.viewService = viewService;
        this.presetExistsFunc = presetExistsFunc;
        PresetNameMaxLength = camera.PtzPresetMaxLength;
        OkCommand = new RelayCommand(TryToCreatePtzPreset);
    }

    public string PresetName
    {
        get => Get<string>();
        set => Set(value);
    }

    public int PresetNameMaxLength
    {
        get => Get<int>();
        private set => Set(value);
    }

    public bool PresetExists
    {
        get;
        set;
    }

    private void TryToCreatePtzPreset()
    {
        // The lookup receives PresetName as it stands, which is null if nothing has been typed.
        if (presetExistsFunc(PresetName))
        {
            var message = string.Format(CultureInfo.CurrentCulture, Resources.Ptz_NameExists, PresetName);

            var answer = viewService.ShowMessageBoxWithTelemetry(
                this, message, Resources.Ptz_AddPresetTitle, MessageBoxButton.YesNo,
                MessageBoxImage.Warning, UserInteractionTelemetryResources.PtzNameNotUnique);
            if (answer == MessageBoxResult.No)
            {
                return;
            }

            // Set only on this path, after the user has confirmed reuse of an existing name.
            PresetExists = true;
        }

        // Reports true as the dialog result through the base class's command.
        DialogResultCommand.Execute(true);
    }
}
