namespace Admin.UI.Database
{
    using System.Linq.Expressions;

    using Admin.Data;
    using Admin.UI.ValidationRules;

    using Telvonex.UI.Controls.Browse;
    using Telvonex.UI.Mvvm;

    /// <summary>
    /// Holds the backup folder and the number of days to keep backups for the database control. The
    /// day count is kept as text so the validation rule sees the raw input, and the typed value is
    /// derived from it by parsing. PopulateValues fills both fields, and BackupNote passes through
    /// from the configuration.
    /// </summary>
    public class DatabaseControlViewModel : ViewModelBase, IDatabaseControlViewModel
    {
        private readonly IAdminConfiguration adminConfiguration;

        public DatabaseControlViewModel(IAdminConfiguration adminConfiguration)
        {
            this.adminConfiguration = adminConfiguration;

            BrowseViewModel = new FolderBrowserControlViewModel();
            // The validator is attached to the text property, so input that cannot be parsed is
            // flagged in the UI.
            RegisterValidators(() => DaysToKeepBackupAsString, new DaysToKeepBackupValidation());
        }

        public FolderBrowserControlViewModel BrowseViewModel { get; private set; }

        public string DaysToKeepBackupAsString
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public int? DaysToKeepBackup
        {
            // The getter always reparses the text. For example, "7" gives 7, while "" or "abc"
            // gives null.
            get { return int.TryParse(DaysToKeepBackupAsString, out var result) ? result : (int?)null; }
            set
            {
                Set(value);
                // Writing the text keeps both views consistent; a null value produces an empty
                // string, because Nullable<int>.ToString returns "" when it has no value.
                DaysToKeepBackupAsString = value.ToString();
            }
        }

        public string BackupNote
        {
            get { return adminConfiguration.BackupNote; }
        }

        public bool IsModificationsAllowed
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public void PopulateValues(string backupDir, int? daysToKeepBackup)
        {
            DaysToKeepBackup = daysToKeepBackup;
            BrowseViewModel.Path = backupDir;
        }
    }
}
