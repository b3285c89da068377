/*
 * Contract for restore point settings: how many restore points to keep, whether automatic restore
 * points are enabled, change and saving flags, set and cancel commands, and asynchronous loading.
 */
namespace Client.Configuration.SystemTab.Private.RestorePoint {
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Telvonex.UI.Mvvm;

    public interface IRestorePointSettingsViewModel : IViewModelBase {
        uint NumberOfRestorePointsToKeep { get; set; }
        bool IsRestorePointSettingsChanged { get; }

        bool IsAutomaticRestorePointsEnabled { get; set; }
        bool IsSavingRestorePointsSettings { get; }

        // Commands
        ICommand CancelRestorePointSettingsCommand { get; }
        ICommand SetRestorePointSettingsCommand { get; }
        Task LoadSettingsAsync();
    }
}
