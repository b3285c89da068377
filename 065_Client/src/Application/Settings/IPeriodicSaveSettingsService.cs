using Telvonex.UI.Mvvm;

namespace Client.Application.Settings
{
    /// <summary>
    /// Saves the client's settings now and then while the main window is open, so a crash loses little.
    /// </summary>
    public interface IPeriodicSaveSettingsService
    {
        void Start(IWindowViewModelBase mainWindowViewModel);

        void Stop();
    }
}
