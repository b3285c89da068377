/*
 * Holds the backup settings for the database view: the backup folder through a nested
 * folder-browser view model, and the days to keep backups as text checked by a validator.
 * PopulateValues seeds both from stored values, and DaysToKeepBackup reads the number back by
 * parsing that text.
 */
namespace ServiceControl.UI.Database
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Windows.Input;
    using Telvonex.UI.Controls.Browse;
    using Telvonex.UI.Mvvm;
    using ServiceControl.Data;
    using ServiceControl.Properties;
    using ServiceControl.UI.Commands;
    using ServiceControl.UI.ValidationRules;

    public class DatabaseControlViewModel : ViewModelBase, IDatabaseControlViewModel
    {
        private readonly IServiceControlConfiguration serviceControlConfiguration;

        public DatabaseControlViewModel(
            IServiceControlConfiguration serviceControlConfiguration,
            Func<OpenUpgradeProgressWindowCommand> openUpgradeProgressWindowCommandProvider)
        {
            this.serviceControlConfiguration = serviceControlConfiguration;

            // The factory is invoked once here, and the command it returns is kept for the view
            // model's lifetime.
            OpenUpgradeProgressWindowCommand = openUpgradeProgressWindowCommandProvider();

            BrowseViewModel = new FolderBrowserControlViewModel(true);
            // The validator sits on the text property, so the user's raw entry is checked even
            // when it does not parse as a number.
            RegisterValidators(
                () => DaysToKeepBackupAsString,
                new DaysToKeepBackupValidation()
            );
        }

        public FolderBrowserControlViewModel BrowseViewModel { get; private set; }
        public string DaysToKeepBackupAsString
        {
            get
            {
                return Get<string>();
            }
            set
            {
                Set(value);
            }
        }
        public int? DaysToKeepBackup
        {
            get
            {
                // Text such as "abc", an empty field or a number outside int range gives null.
                if (!int.TryParse(DaysToKeepBackupAsString, out int value))
                {
                    return null;
                }
                return value;
            }
            set
            {
                Set(value);
                // The getter reads the text property, so the value is mirrored there; a null value
                // clears the text.
                DaysToKeepBackupAsString = value?.ToString(CultureInfo.CurrentCulture);
            }
        }

        public string BackupNote
        {
            get
            {
                return serviceControlConfiguration.BackupNote;
            }
        }

        public bool IsModificationsAllowed
        {
            get
            {
                return Get<bool>();
            }
            set
            {
                Set(value);
            }
        }

        public ICommand OpenUpgradeProgressWindowCommand { get; }

        public void PopulateValues(string backupDir, int? daysToKeepBackup)
        {
            DaysToKeepBackup = daysToKeepBackup;
            BrowseViewModel.Path = backupDir;
        }
    }
}
