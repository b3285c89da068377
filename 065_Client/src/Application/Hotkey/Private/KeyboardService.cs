/*
 * Turns WPF key presses in the main window, monitor windows and registered windows into hotkey
 * triggers and releases. Start hooks the preview key events and monitor events and creates the
 * delay timer; Stop unhooks them and disposes the timer. Each accepted key-down is added to a
 * shared pushed-key list. If exactly one working hotkey matches that list both exactly and as a
 * candidate, it fires at once; otherwise the timer restarts, and when it elapses every hotkey
 * matching the collected keys fires. Key-up sends a release for the hotkey bound to the released
 * key. Triggering also reports telemetry.
 */
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using Timer = System.Timers.Timer;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.UIDispatcher;
using Client.Application.Hotkey.Settings;
using Client.Common.Telemetering;
using Client.Common.UI.Customization;
using Client.Tabs.Monitor;

namespace Client.Application.Hotkey.Private;
using InputDevice = Client.Application.Hotkey.Settings.InputDevice;

[SingleInstance]
internal class KeyboardService : IKeyboardService, IHotkeyDevicePlugin
{
    /// <summary>
    /// Keys collected since the last trigger or timer run; read and written under a lock on itself
    /// because the timer callback runs off the UI thread.
    /// </summary>
    private readonly IList<Key> pushedKeys = [];
    private readonly ILog log = Log.Create();
    private readonly IDispatcherService dispatcherService;
    private readonly IEnumerable<IHotkeyPlugin> keyboardPlugins;
    private readonly IHotkeyService hotkeyService;
    private readonly IHotkeySettings hotkeySettings;
    private readonly IMonitorService monitorService;
    private readonly ICustomizationClientSettings clientSettings;

    /// <summary>
    /// Last accepted non-modifier key, used on key-up when the released key is a modifier; reset to
    /// default after each accepted key-up.
    /// </summary>
    private Key heldKey;

    private Timer triggerTimer;
    /// <summary>
    /// Modifiers captured at the last accepted key-down; key-up and the timer callback match
    /// against these rather than the current modifiers.
    /// </summary>
    private ModifierKeys lastModifiers;

    public KeyboardService(
        IDispatcherService dispatcherService,
        IEnumerable<IHotkeyPlugin> keyboardPlugins,
        IHotkeyService hotkeyService,
        IHotkeySettings hotkeySettings,
        IMonitorService monitorService,
        ICustomizationClientSettings clientSettings)
    {
        this.dispatcherService = dispatcherService;
        this.keyboardPlugins = keyboardPlugins;
        this.hotkeyService = hotkeyService;
        this.hotkeySettings = hotkeySettings;
        this.monitorService = monitorService;
        this.clientSettings = clientSettings;
    }

    /// <summary>
    /// When true, both key handlers ignore every event.
    /// </summary>
    public bool IsPaused { get; set; }

    public void Start()
    {
        log.Debug(() => "Hotkey KeyboardService starting");

        if (System.Windows.Application.Current?.MainWindow != null)
        {
            System.Windows.Application.Current.MainWindow.PreviewKeyDown += OnPreviewKeyDown;
            System.Windows.Application.Current.MainWindow.PreviewKeyUp += OnPreviewKeyUp;
        }
        else
        {
            log.Warn(() => "Hotkey MainWindow is null, keyboard hotkeys will not be registered");
        }

        monitorService.MonitorOpened += OnMonitorOpened;
        monitorService.MonitorClosed += OnMonitorClosed;

        // Non-positive settings fall back to 500 ms, so the timer never gets a zero or negative
        // interval.
        var delayTime = clientSettings.HotkeyDelayTime > 0
            ? clientSettings.HotkeyDelayTime
            : 500;

        // One-shot timer: AutoReset false means each Start yields a single Elapsed call.
        triggerTimer = new Timer(delayTime)
                       {
                           AutoReset = false, Enabled = false
                       };
        triggerTimer.Elapsed += TriggerTimerOnElapsed;
    }

    /// <summary>
    /// Handlers are removed the same way they were added, so calling Stop twice or without Start
    /// does no harm to the event lists; the timer is nulled so later key-downs skip it through the
    /// null-conditional calls.
    /// </summary>
    public void Stop()
    {
        if (System.Windows.Application.Current?.MainWindow != null)
        {
            System.Windows.Application.Current.MainWindow.PreviewKeyDown -= OnPreviewKeyDown;
            System.Windows.Application.Current.MainWindow.PreviewKeyUp -= OnPreviewKeyUp;
        }

        monitorService.MonitorOpened -= OnMonitorOpened;
        monitorService.MonitorClosed -= OnMonitorClosed;

        if (triggerTimer != null)
        {
            triggerTimer.Elapsed -= TriggerTimerOnElapsed;
            triggerTimer.Dispose();
            triggerTimer = null;
        }
    }

    /// <summary>
    /// Lets extra windows feed the same handlers; a null window is ignored.
    /// </summary>
    public void RegisterWindow(Window window)
    {
        if (window == null)
        {
            return;
        }

        window.PreviewKeyDown += OnPreviewKeyDown;
        window.PreviewKeyUp += OnPreviewKeyUp;
    }

    public void UnregisterWindow(Window window)
    {
        if (window == null)
        {
            return;
        }

        window.PreviewKeyDown -= OnPreviewKeyDown;
        window.PreviewKeyUp -= OnPreviewKeyUp;
    }

    /// <summary>
    /// Uses only the first keyboard pattern of the hotkey; returns false when there is none. The
    /// check runs on the UI thread and needs the held modifiers to equal the pattern's exactly, so
    /// Ctrl+Shift held does not satisfy a Ctrl-only pattern.
    /// </summary>
    public bool IsPressed(HotkeyModel hotkey)
    {
        var pattern = hotkey.Patterns.FirstOrDefault(p => p.InputDevice == InputDevice.Keyboard);

        if (pattern == null)
        {
            return false;
        }

        return dispatcherService.DispatchOnUIThread(
            () => pattern.ModifierKeys == Keyboard.Modifiers && pattern.Keys.All(KeyboardHelper.IsKeyPressed));
    }

    /// <summary>
    /// Monitor windows get the same key handlers for as long as they are open.
    /// </summary>
    private void OnMonitorOpened(object sender, MonitorEventArgs e)
    {
        e.Window.PreviewKeyDown += OnPreviewKeyDown;
        e.Window.PreviewKeyUp += OnPreviewKeyUp;
    }

    private void OnMonitorClosed(object sender, MonitorEventArgs e)
    {
        e.Window.PreviewKeyDown -= OnPreviewKeyDown;
        e.Window.PreviewKeyUp -= OnPreviewKeyUp;
    }

    /// <summary>
    /// Collects accepted key-downs and either fires a hotkey at once or defers the decision to the
    /// delay timer.
    /// </summary>
    private void OnPreviewKeyDown(object sender, KeyEventArgs e)
    {
        // Modifier keys alone never start a hotkey, and without a held modifier only direct keys
        // are accepted; auto-repeat is dropped so holding a key does not add it repeatedly.
        if (IsPaused ||
            e.IsRepeat ||
            e.Key == Key.LeftAlt || e.Key == Key.RightAlt || e.Key == Key.LWin || e.Key == Key.RWin ||
            e.Key == Key.LeftShift || e.Key == Key.RightShift ||
            e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl ||
            (Keyboard.Modifiers == ModifierKeys.None && !HotkeyDirectKeys.IsDirectKey(e.Key)))
        {
            log.Trace(() => $"Hotkey KeyDown ignored: Key={e.Key}, IsPaused={IsPaused}, IsRepeat={e.IsRepeat}, Modifiers={Keyboard.Modifiers}");
            return;
        }

        log.Debug(() => $"Hotkey KeyDown accepted: Key={e.Key}, Modifiers={Keyboard.Modifiers}");

        // Recorded before matching so key-up and the timer see the modifiers of this press.
        lastModifiers = Keyboard.Modifiers;
        heldKey = e.Key;

        // Keys list must be synchronized due to timer can be elapsed on non UI thread
        IList<Key> keys;
        // The snapshot lets matching run outside the lock while the timer may clear the list.
        lock (pushedKeys)
        {
            pushedKeys.Add(e.Key);
            keys = pushedKeys.ToList();
        }

        log.Trace(() => $"Hotkey Pushed keys: [{string.Join(", ", keys)}], Modifiers={lastModifiers}");

        // Always true here because a key was just added.
        var needWaitAnotherKeyStroke = keys.Any();

        if (needWaitAnotherKeyStroke)
        {
            // Check for complex hotkeys (with modifiers)
            var matching = hotkeySettings.WorkingHotkeys
                .Where(h => h.Patterns.Any(p =>
                    p.InputDevice == InputDevice.Keyboard &&
                    p.ModifierKeys == lastModifiers &&
                    KeyboardHelper.IsMatch(lastModifiers, keys, p, false)))
                .ToList();

            // Same filter with IsMatch's last argument set to true; a key press fires immediately
            // only when both this list and the exact list hold a single hotkey. With one exact
            // match but two candidates, the timer waits for more keys.
            var candidates = hotkeySettings.WorkingHotkeys
                .Where(h => h.Patterns.Any(p =>
                    p.InputDevice == InputDevice.Keyboard &&
                    p.ModifierKeys == lastModifiers &&
                    KeyboardHelper.IsMatch(lastModifiers, keys, p, true)))
                .ToList();

            log.Debug(() => $"Hotkey matching: {matching.Count} exact match(es), {candidates.Count} candidate(s)");

            if (matching.Count == 1 && candidates.Count == 1)
            {
                log.Debug(() => $"Hotkey Triggering hotkey immediately: {matching.First().Name}");

                // Found the only matching hotkey, use it
                e.Handled = Trigger(matching.First());

                // Clearing the list keeps the fired keys from joining the next combination.
                lock (pushedKeys)
                {
                    pushedKeys.Clear();
                }

                return;
            }
        }

        // Start timer to collect additional key strokes
        log.Debug(() => "Hotkey No unique match, starting delay timer for additional key strokes");
        // Stop then Start restarts the countdown, so each accepted key extends the wait by the
        // full delay.
        triggerTimer?.Stop();
        triggerTimer?.Start();
    }

    /// <summary>
    /// Sends a release for the hotkey bound to the released key, matched with the modifiers from
    /// the last key-down.
    /// </summary>
    private void OnPreviewKeyUp(object sender, KeyEventArgs e)
    {
        // ALT key releases actual key as Key property, so we should store it in the field
        var isAltWinKey = e.Key == Key.LeftAlt ||
                          e.Key == Key.RightAlt ||
                          e.Key == Key.LWin ||
                          e.Key == Key.RWin ||
                          e.Key == Key.LeftCtrl ||
                          e.Key == Key.RightCtrl ||
                          e.Key == Key.LeftShift ||
                          e.Key == Key.RightShift;

        if (IsPaused ||
           e.IsRepeat ||
           (Keyboard.Modifiers == ModifierKeys.None && !isAltWinKey && !HotkeyDirectKeys.IsDirectKey(e.Key)))
        {
            return;
        }

        // Releasing a modifier first would otherwise match nothing, so the stored key stands in;
        // for Ctrl+F5 released Ctrl-first, F5 is matched.
        var key = isAltWinKey ? heldKey : e.Key;
        heldKey = default;

        log.Debug(() => $"Hotkey KeyUp: Key={key}, Modifiers={lastModifiers}");

        // Only the single released key is matched, so a multi-key combination releases only the
        // hotkey bound to that key alone.
        var matching = hotkeySettings.WorkingHotkeys
            .Where(h => h.Patterns.Any(p =>
                p.InputDevice == InputDevice.Keyboard &&
                p.ModifierKeys == lastModifiers &&
                KeyboardHelper.IsMatch(lastModifiers, [key], p, false)))
            .ToList();

        // When several hotkeys match, only the first is released.
        if (matching.Count > 0)
        {
            log.Debug(() => $"Hotkey Releasing hotkey: {matching.First().Name}");
            e.Handled = Release(matching.First());
        }
        else
        {
            log.Trace(() => $"Hotkey KeyUp: No matching hotkey found for Key={key}, Modifiers={lastModifiers}");
        }
    }

    /// <summary>
    /// Runs after the delay on a timer thread and fires every hotkey whose first keyboard pattern
    /// matches the collected keys, so more than one can fire.
    /// </summary>
    private void TriggerTimerOnElapsed(object sender, ElapsedEventArgs e)
    {
        // Keys list must be synchronized due to Start method can be called on non UI thread
        IList<Key> keys;
        lock (pushedKeys)
        {
            keys = pushedKeys.ToList();

            // Clear pressed keys after timer is stopped
            pushedKeys.Clear();
        }

        log.Debug(() => $"Hotkey Timer elapsed, evaluating keys: [{string.Join(", ", keys)}], Modifiers={lastModifiers}");

        foreach (var model in hotkeySettings.WorkingHotkeys)
        {
            var pattern = model.Patterns.FirstOrDefault(p => p.InputDevice == InputDevice.Keyboard);

            // Check for complex hotkeys (with modifiers)
            if (KeyboardHelper.IsMatch(lastModifiers, keys, pattern, false))
            {
                Trigger(model);
            }
        }
    }

    /// <summary>
    /// Offers the hotkey to every plugin registered for its name and then to the hotkey service;
    /// the result is true if any of them reports it handled.
    /// </summary>
    private bool Trigger(HotkeyModel hotkeyModel)
    {
        log.Debug(() => $"Hotkey Trigger called for hotkey: Name={hotkeyModel.Name}, Id={hotkeyModel.Id}");

        // The plain Id is passed unless the name and ServerId below call for a typed camera or
        // view id.
        object triggeredParameter = hotkeyModel.Id;

        // Use typed CameraId/ViewId when ServerId is available for cross-server navigation
        if (hotkeyModel.Name == HotkeyName.NavigateToCameraById && hotkeyModel.ServerId.HasValue)
        {
            triggeredParameter = new Common.CameraId(
                hotkeyModel.Id,
                (Telvonex.ClientCommunication.Servers.ServerId)hotkeyModel.ServerId.Value);
        }
        else if (hotkeyModel.Name == HotkeyName.NavigateToViewById && hotkeyModel.ServerId.HasValue)
        {
            triggeredParameter = new Common.ViewId(
                hotkeyModel.Id,
                (Telvonex.ClientCommunication.Servers.ServerId)hotkeyModel.ServerId.Value);
        }

        var triggered = false;
        // Read before any handler runs, so telemetry names the tab that was current at the key
        // press.
        var currentService = CustomUIComponentHandler.GetCurrentTabTelemetryName();

        Log.Context(() =>
        {
            // Every matching plugin is invoked even after one returns true, because the results
            // are OR-ed rather than short-circuited.
            foreach (var plugin in keyboardPlugins.Where(p => p.Hotkeys.ContainsKey(hotkeyModel.Name)))
            {
                triggered |= plugin.Hotkeys[hotkeyModel.Name].Invoke(triggeredParameter);
            }

            log.Debug(() => $"Hotkey '{hotkeyModel.Name}' result: Handled={triggered}");

            // The hotkey service is always notified, whatever the plugins returned.
            triggered |= hotkeyService.SendHotkeyTriggered(hotkeyModel.Name, triggeredParameter);
        });

        if (!triggered)
        {
            log.Debug(() => $"Hotkey '{hotkeyModel.Name}' was not handled");
        }

        // Sent whether or not the hotkey was handled, with the device fixed to Keyboard.
        UserInteractionTelemetry.SendHotkeyTelemetry(
            hotkeyModel.Name.ToString(),
            triggered,
            currentService,
            "Keyboard");

        return triggered;
    }

    /// <summary>
    /// Returns the hotkey service's result for the release; plugins are not consulted.
    /// </summary>
    private bool Release(HotkeyModel hotkeyModel)
    {
        var released = false;

        Log.Context(() => { released = hotkeyService.SendHotkeyReleased(hotkeyModel.Name); });

        return released;
    }
}
