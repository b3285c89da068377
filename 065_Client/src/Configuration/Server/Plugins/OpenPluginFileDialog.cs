/*
 * Shows an open-file dialog for picking one plugin .zip file, returning whether a file was chosen
 * and its path through the out parameter. The dialog starts in the folder saved in the user
 * settings. After a successful pick, the chosen file's folder is written back to those settings,
 * so the next dialog opens there. Both the saved and the restored paths go through
 * PathUtilities.GetSafePath.
 */
using Telvonex.UI.Mvvm;
using CA.Core.IO;
using Client.Application.Settings;
using Client.Properties;
using System.IO;

namespace Client.Configuration.Server.Plugins
{
    public class OpenPluginFileDialog
    {
        private readonly IGeneralUserSettings generalUserSettings;
        private readonly IViewService viewService;

        public OpenPluginFileDialog(IGeneralUserSettings generalUserSettings, IViewService viewService)
        {
            this.generalUserSettings = generalUserSettings;
            this.viewService = viewService;
        }

        public bool ShowOpenPluginFileDialog(IViewModelBase hostViewModel, out string fileName)
        {
            // The Filter value is a display label and a pattern joined by a pipe, so only files
            // ending in .zip are listed.
            var openFileDialogSettings = new OpenFileDialogSettings
            {
                Filter = Resources.PluginInstallDialogViewModel_PluginFiles + "|*.zip",
                Title = Resources.PluginInstallDialogViewModel_SelectPluginFileTitle,
                RestoreDirectory = true,
                MultipleSelect = false,
                InitialDirectory = PathUtilities.GetSafePath(generalUserSettings.PluginFileDialogPath)
            };

            // Only a result of exactly true goes on; any other result counts as a cancel and
            // yields an empty name.
            if (viewService.ShowOpenFileDialog(hostViewModel, openFileDialogSettings) != true)
            {
                fileName = string.Empty;
                return false;
            }

            // An accepted dialog with a blank name is also treated as no selection, and the saved
            // folder stays unchanged.
            if (string.IsNullOrWhiteSpace(openFileDialogSettings.FileName))
            {
                fileName = string.Empty;
                return false;
            }

            // Picking C:\Plugins\a.zip stores C:\Plugins as the folder for the next dialog.
            SaveLastUsedPath(System.IO.Directory.GetParent(openFileDialogSettings.FileName).FullName);
            fileName = openFileDialogSettings.FileName;

            return true;
        }

        private void SaveLastUsedPath(string newPath)
        {
            var safeNewPath = PathUtilities.GetSafePath(newPath);
            generalUserSettings.PluginFileDialogPath = safeNewPath;
        }
    }
}
