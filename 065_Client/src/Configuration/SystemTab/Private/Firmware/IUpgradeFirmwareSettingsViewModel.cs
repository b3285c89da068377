/*
 * Contract for the firmware settings section: it loads settings, tracks unsaved changes and saving
 * state, and exposes set and cancel commands.
 */
namespace Client.Configuration.SystemTab.Private.Firmware {
    using System.Threading.Tasks;
    using System.Windows.Input;

    public interface IUpgradeFirmwareSettingsViewModel {
        bool IsSettingsChanged { get; }
        bool IsSavingSettings { get; }

        // Commands
        ICommand CancelCommand { get; }
        ICommand SetCommand { get; }

        Task LoadSettingsAsync();
    }
}
