/*
 * Contract for log retention settings: the days to keep logs, whether that value changed or is
 * being saved, commands to set or cancel it, and loading.
 */
namespace Client.Configuration.SystemTab.Private.LogSettings {
    using System.Threading.Tasks;
    using System.Windows.Input;

    public interface ILogSettingsViewModel {
        uint DaysToKeepLogs { get; set; }

        bool IsDaysToKeepLogsChanged { get; }

        bool IsSavingDaysToKeepLogs { get; }

        // Commands
        ICommand CancelLogSettingsCommand { get; }
        ICommand SetLogSettingsCommand { get; }

        Task LoadSettingsAsync();
    }
}
