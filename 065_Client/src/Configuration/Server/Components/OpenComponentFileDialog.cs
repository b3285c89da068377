/*
 * Shows an open-file dialog for a single .zip component file, starting in the folder saved in the
 * general user settings. It saves the chosen file's folder there for the next time. The caller
 * gets the path through the out parameter together with true, or an empty string and false when
 * the dialog is cancelled or returns no name.
 */
using Telvonex.UI.Mvvm;
using CA.Core.IO;
using Client.Application.Settings;
using Client.Properties;
using CA.Core.FileSystem;

namespace Client.Configuration.Server.Components;

using System.IO;

public class OpenComponentFileDialog
{
    private readonly IGeneralUserSettings generalUserSettings;
    private readonly IViewService viewService;

    public OpenComponentFileDialog(IGeneralUserSettings generalUserSettings, IViewService viewService)
    {
        this.generalUserSettings = generalUserSettings;
        this.viewService = viewService;
    }

    public bool ShowOpenComponentFileDialog(IViewModelBase hostViewModel, out string fileName)
    {
        // The Filter uses the "description|pattern" form, so only .zip files are listed.
        var settings = new OpenFileDialogSettings
        {
            Filter = Resources.ComponentInstallDialogViewModel_ComponentFiles + "|*.zip",
            Title = Resources.ComponentInstallDialogViewModel_SelectComponentFileTitle,
            RestoreDirectory = true,
            MultipleSelect = false,
            InitialDirectory = PathUtilities.GetSafePath(generalUserSettings.ComponentFileDialogPath)
        };

        var dialogResult = viewService.ShowOpenFileDialog(hostViewModel, settings);
        // A null dialog result is treated the same as a cancel.
        if (!dialogResult.GetValueOrDefault())
        {
            fileName = string.Empty;
            return false;
        }

        if (string.IsNullOrWhiteSpace(settings.FileName))
        {
            fileName = string.Empty;
            return false;
        }

        // The parent folder is saved, not the file itself; for example, D:\Components\cam.zip
        // saves D:\Components.
        SaveLastUsedPath(Directory.GetParent(settings.FileName).FullName);
        fileName = settings.FileName;
        return true;
    }

    /// <summary>
    /// Saves the new path in the user settings.
    /// When the user opens this dialog a second time, the new path will be used as default (initial) folder.
    /// </summary>
    private void SaveLastUsedPath(string newPath)
    {
        var safePath = PathUtilities.GetSafePath(newPath);
        generalUserSettings.ComponentFileDialogPath = safePath;
    }
}
