/*
 * Contract for the database backup settings view model: a backup folder picker, a retention in
 * days that may be null, an editability flag and a run command, loaded through PopulateValues.
 */
using System.ComponentModel;
using System.Windows.Input;
using Telvonex.UI.Controls.Browse;
using Telvonex.UI.Mvvm;

namespace Admin.UI
{
    public interface IDatabaseControlViewModel : IViewModelBase, INotifyPropertyChanged
    {
        #region Public properties

        string BackupNote { get; }

        FolderBrowserControlViewModel BrowseViewModel { get; }

        int? DaysToKeepBackup { get; set; }

        bool IsModificationsAllowed { get; set; }

        ICommand RunCommand { get; }

        #endregion

        void PopulateValues(string backupDir, int? daysToKeepBackup);
    }
}
