/*
 * Drives the full-screen button: its command asks the shared main-window service to toggle, and
 * its icon key and tooltip come from the service's IsFullScreenMode. It keeps no state of its own;
 * while loaded it listens to the service's opened and closed events and raises change
 * notifications for every property so bindings re-read them.
 */
using Telvonex.UI.Mvvm;
using Client.Tabs.Main.FullScreen.Private;
using System;
using System.Windows.Input;
using Client.Themes.Svg;

namespace Client.Tabs.Main.FullScreen;

public class FullScreenButtonControlViewModel : ViewModelBase
{
    private readonly IMainWindowFullScreenService mainWindowFullScreenService;

    public FullScreenButtonControlViewModel(IMainWindowFullScreenService mainWindowFullScreenService)
    {
        this.mainWindowFullScreenService = mainWindowFullScreenService;

        // The bool from ToggleFullScreen is ignored, so a debounced or rejected press simply
        // leaves the view as it was.
        ToggleFullScreenCommand = new RelayCommand(() =>
        {
            mainWindowFullScreenService.ToggleFullScreen();
        });
    }

    public ICommand ToggleFullScreenCommand { get; }

    public bool IsInFullScreen => mainWindowFullScreenService.IsFullScreenMode;

    public string FullScreenIconTemplateKey => IsInFullScreen
        ? IconKeys.CloseFullscreenIconTemplate
        : IconKeys.OpenFullscreenIconTemplate;

    public string FullScreenToolTip => mainWindowFullScreenService.IsFullScreenMode
        ? Properties.Resources.FullScreen_Close
        : Properties.Resources.FullScreen_Show;

    public override void OnLoaded()
    {
        base.OnLoaded();

        mainWindowFullScreenService.FullScreenOpened += OnMainWindowFullScreenOpened;
        mainWindowFullScreenService.FullScreenClosed += OnMainWindowFullScreenClosed;

        // Refreshes on load because the mode may have changed while the view was unloaded.
        NotifyAllPropertiesChanged();
    }

    public override void OnUnloaded()
    {
        base.OnUnloaded();

        mainWindowFullScreenService.FullScreenOpened -= OnMainWindowFullScreenOpened;
        mainWindowFullScreenService.FullScreenClosed -= OnMainWindowFullScreenClosed;
    }

    private void OnMainWindowFullScreenClosed(object? sender, EventArgs eventArgs)
    {
        NotifyAllPropertiesChanged();
    }

    private void OnMainWindowFullScreenOpened(object? sender, EventArgs eventArgs)
    {
        NotifyAllPropertiesChanged();
    }
}
