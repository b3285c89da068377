using System.Windows.Input;
using Telvonex.UI.Controls.Browse;
using Telvonex.UI.Mvvm;

namespace ServiceControl.UI.Database
{
    /// <summary>
    /// The Database tab: backup folder and days to keep (DatabaseControlViewModel).
    /// </summary>
    public interface IDatabaseControlViewModel : IViewModelBase
    {
        FolderBrowserControlViewModel BrowseViewModel { get; }
        string DaysToKeepBackupAsString { get; set; }
        int? DaysToKeepBackup { get; set; }
        string BackupNote { get; }
        bool IsModificationsAllowed { get; set; }
        ICommand OpenUpgradeProgressWindowCommand { get; }
        void PopulateValues(string backupDir, int? daysToKeepBackup);
    }
}
