/*
 * Owns the full-screen state of the application's main window. It builds the window-level
 * IFullScreenService through the injected factory on first use and raises FullScreenOpened and
 * FullScreenClosed around the switch. ToggleFullScreen runs on the UI thread and ignores presses
 * within 600 ms of the last accepted one. It also ignores presses while the main window is
 * inactive, unless the joystick background setting allows them. Open and Close return early when
 * the window is already in the requested mode.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.UIDispatcher;
using Client.Application.Hotkey;
using Client.Application.Hotkey.Settings;
using Client.Common.UI.Customization;
using Client.Tabs.FullScreen;

namespace Client.Tabs.Main.FullScreen.Private;

[SingleInstance]
public class MainWindowFullScreenService : IMainWindowFullScreenService, IHotkeyPlugin
{
    /// <summary>
    /// Example: toggles at 0 ms and 400 ms are one press, and the second is ignored; a third at 700
    /// ms is accepted because only accepted toggles update lastToggleTime.
    /// </summary>
    private static readonly TimeSpan ToggleDebounceInterval = TimeSpan.FromMilliseconds(600);
    private readonly IDispatcherService dispatcherService;
    private readonly ICustomizationClientSettings customizationClientSettings;
    private readonly Func<Window, IFullScreenService> fullScreenServiceProvider;
    private IFullScreenService fullScreenService;
    /// <summary>
    /// Starts at the default DateTime, so the first toggle always passes the debounce check.
    /// </summary>
    private DateTime lastToggleTime;

    public MainWindowFullScreenService(
        IDispatcherService dispatcherService,
        ICustomizationClientSettings customizationClientSettings,
        Func<Window, IFullScreenService> fullScreenServiceProvider)
    {
        this.dispatcherService = dispatcherService;
        this.customizationClientSettings = customizationClientSettings;
        this.fullScreenServiceProvider = fullScreenServiceProvider;
        // Only the tab start binds the key: the workspace start's full screen is the LiveView
        // FullScreenService's.
        Hotkeys = new Dictionary<HotkeyName, Func<object, bool>>();
        if (CA.Core.FeatureToggling.DevelopmentFeatures.NewClientStructure)
        {
            Hotkeys.Add(HotkeyName.FullScreenToggle, _ => ToggleFullScreen());
        }
    }

    public event EventHandler<EventArgs> FullScreenOpened;
    public event EventHandler<EventArgs> FullScreenClosed;
    public IDictionary<HotkeyName, Func<object, bool>> Hotkeys { get; }
    public bool IsFullScreenMode { get; private set; }
    private static Window MainWindow => System.Windows.Application.Current.MainWindow;

    public void OpenFullScreen()
    {
        if (fullScreenService == null)
        {
            // The service is built for the MainWindow current at the first call and reused
            // afterwards.
            fullScreenService = fullScreenServiceProvider(MainWindow);
        }

        if (IsFullScreenMode)
        {
            return;
        }

        IsFullScreenMode = true;
        fullScreenService.OpenFullScreen();
        OnOpenFullScreen();
    }

    public void CloseFullScreen()
    {
        if (!IsFullScreenMode)
        {
            return;
        }
        
        if (fullScreenService == null)
        {
            fullScreenService = fullScreenServiceProvider(MainWindow);
        }

        IsFullScreenMode = false;
        // Closed is raised before the bounds are restored, whereas Opened is raised after the
        // window has been resized.
        OnCloseFullScreen();
        fullScreenService.CloseFullScreen();
        // Brings the restored main window back to the foreground, if one exists.
        MainWindow?.Activate();
    }

    public bool ToggleFullScreen()
    {
        return dispatcherService.DispatchOnUIThread(() =>
        {
            var now = DateTime.UtcNow;
            if (now - lastToggleTime < ToggleDebounceInterval)
            {
                return false;
            }

            // Rejected presses do not update lastToggleTime, so they never extend the debounce
            // window.
            if (!MainWindow.IsActive && !customizationClientSettings.JoystickBackgroundControl)
            {
                return false;
            }

            lastToggleTime = now;

            if (IsFullScreenMode)
            {
                CloseFullScreen();
            }
            else
            {
                OpenFullScreen();
            }

            // True reports that the toggle ran, which the hotkey dictionary entry passes back as
            // handled.
            return true;
        });
    }

    protected void OnOpenFullScreen()
    {
        RaiseEvent(FullScreenOpened, EventArgs.Empty);
    }

    protected void OnCloseFullScreen()
    {
        RaiseEvent(FullScreenClosed, EventArgs.Empty);
    }

    private void RaiseEvent<T>(EventHandler<T> eventHandler, T eventArgs) where T : EventArgs
    {
        eventHandler?.Invoke(this, eventArgs);
    }
}
