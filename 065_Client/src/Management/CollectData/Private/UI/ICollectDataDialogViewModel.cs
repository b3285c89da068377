namespace Client.Management.CollectData.Private.UI;

using Telvonex.UI.Mvvm;
using WindowsClientApi.DeviceHandling.CollectData;

/// <summary>
/// Dialog state for collecting data. FileName and FolderPath together give the output location. The
/// Chosen* members are the values the user settled on, which are read after the dialog closes.
/// FilterPresets limits the presets to those the combined flags support.
/// </summary>
public interface ICollectDataDialogViewModel : IDialogViewModelBase
{
    /// <summary>
    /// Gets the window title.
    /// </summary>
    string WindowTitle { get; }

    /// <summary>
    /// Gets or sets the file name.
    /// </summary>
    string FileName { get; set; }

    /// <summary>
    /// Gets or sets the folder path.
    /// </summary>
    string FolderPath { get; set; }

    /// <summary>
    /// Gets or sets the custom package URL path.
    /// </summary>
    string CustomCollectPath { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [open folder].
    /// </summary>
    bool OpenFolder { get; set;}

    /// <summary>
    /// Gets the chosen file ending.
    /// </summary>
    string ChosenFileEnding { get; }

    /// <summary>
    /// Gets the chosen package URL path.
    /// </summary>
    string ChosenCollectPath { get; }

    /// <summary>
    /// Gets the CollectData mode which chosen.
    /// </summary>
    CollectDataMode ChosenCollectDataMode { get; }

    /// <summary>
    /// Filters the presets.
    /// </summary>
    /// <param name="collectDataSupport">The supported presets option.</param>
    void FilterPresets(CollectDataSupport collectDataSupport);
}
