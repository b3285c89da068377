/*
 * Contract for the MyTelvonex account settings view model: change and saving flags, set and cancel
 * commands, RegisterMyCalmeLixmand, and asynchronous loading of the settings.
 */
namespace Client.Configuration.SystemTab.Private.MyTelvonex {
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Telvonex.UI.Mvvm;

    public interface IMyTelvonexAccountViewModel : IViewModelBase {
        bool IsMyTelvonexSettingsChanged { get; }
        bool IsSavingMyTelvonexSettings { get; }

        // Commands
        ICommand CancelMyTelvonexSettingsCommand { get; }
        ICommand SetMyTelvonexSettingsCommand { get; }
        ICommand RegisterMyCalmeLixmand { get; }

        Task LoadSettingsAsync();
    }
}
