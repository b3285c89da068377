/*
 * Turns keypad button presses into hotkey triggers and releases: each key down is added to a
 * pushed-key sequence, shown on the keypad display, and matched as a prefix against the keypad
 * patterns of the working hotkeys. A single full match fires at once and is remembered until key
 * up. Otherwise a one-shot timer, restarted on every key, fires all full matches once typing
 * pauses. Triggering calls every plugin registered for the hotkey name, then notifies the hotkey
 * service on the UI thread and sends telemetry. The pushed-key list is shared by the keypad event
 * handlers, the timer thread and UI-thread display updates, and is also their lock. Start creates
 * the timer and subscribes to keypad events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.UIDispatcher;
using TelvonexJoystickModuleLib;
using Client.Application.Hotkey.Private;
using Client.Common;
using Client.Application.Hotkey.Settings;
using Client.Common.Telemetering;
using Client.Common.UI.Customization;
using Telvonex.UI.Telemetry;
using CA.Core.ApplicationSettings;
using Timer = System.Timers.Timer;
using Client.Application.Hotkey.Private.SpaceMouseRawInput;

namespace Client.Application.Hotkey.Private;

/// <summary>
/// Hotkey Keypad service using global keyboard events.
/// </summary>
[SingleInstance]
internal class KeypadService : IKeypadService, IHotkeyDevicePlugin
{
    private readonly ILog log = Log.Create();

    private readonly IHotkeySettings hotkeySettings;
    private readonly IDispatcherService dispatcherService;
    private readonly ICustomizationClientSettings clientSettings;
    private readonly IProductInformation productInformation;
    private readonly IEnumerable<IHotkeyPlugin> hotkeyPlugins;
    private readonly IHotkeyService hotkeyService;
    /// <summary>
    /// Keys of the sequence typed so far, in order; also the lock that guards immediateHotkey and
    /// every read of the sequence from event, timer and UI threads.
    /// </summary>
    private readonly IList<KEYPAD_BUTTON> pushedKeys = new List<KEYPAD_BUTTON>();
    /// <summary>
    /// One-shot delay timer created by Start; stays null when the keypad module fails to load,
    /// which Stop checks before unsubscribing.
    /// </summary>
    private Timer triggerTimer;
    /// <summary>
    /// True while the display shows text that a pending delayed clear may wipe; any new key sets it
    /// false so that clear leaves the new text alone.
    /// </summary>
    private bool isShowingOldMessage;
    /// <summary>
    /// Hotkey fired at once on key down, kept until its key is released. Accessed under the lock
    /// on pushedKeys.
    /// </summary>
    private HotkeyModel immediateHotkey;

    public KeypadService(IEnumerable<IHotkeyPlugin> hotkeyPlugins, IHotkeyService hotkeyService, IHotkeySettings hotkeySettings, IDispatcherService dispatcherService, ICustomizationClientSettings clientSettings, IProductInformation productInformation)
    {
        this.hotkeyPlugins = hotkeyPlugins;
        this.hotkeyService = hotkeyService;
        this.hotkeySettings = hotkeySettings;
        this.dispatcherService = dispatcherService;
        this.clientSettings = clientSettings;
        this.productInformation = productInformation;
    }
    /// <summary>
    /// When IsPaused is true, Keypad keys will be ignored.
    /// </summary>
    public bool IsPaused { get; set; }

    public void Start()
    {
        log.Debug(() => "Hotkey KeypadService starting");
        try
        {
            // Throws TypeInitializationException when the keypad module cannot load; the service
            // then stays inert, with no subscriptions and no timer.
            TelvonexKeypad.KeypadStart();
        }
        catch (TypeInitializationException e)
        {
            log.Warn(() => $"Hotkey Component TelvonexJoystickModule.dll not registered {e}");
            return;
        }
        TelvonexKeypad.KeyDown += OnKeypadKeyDown;
        TelvonexKeypad.KeyUp += OnKeypadKeyUp;
        DisplayWelcomeMessage();
        // A non-positive configured delay falls back to 500 ms, e.g. 0 gives 500 while 800 stays
        // 800.
        var delayTime = clientSettings.HotkeyDelayTime > 0 ? clientSettings.HotkeyDelayTime : 500;
        // AutoReset false makes the timer fire once per Start; key down restarts it with Stop then
        // Start.
        triggerTimer = new Timer(delayTime) { AutoReset = false, Enabled = false };
        triggerTimer.Elapsed += TriggerTimerOnElapsed;
    }

    public void Stop()
    {
        if (triggerTimer is not null)
        {
            TelvonexKeypad.KeyDown -= OnKeypadKeyDown;
            TelvonexKeypad.KeyUp -= OnKeypadKeyUp;
            triggerTimer.Elapsed -= TriggerTimerOnElapsed;
            triggerTimer.Dispose();
            triggerTimer = null;
        }

        try
        {
            TelvonexKeypad.KeypadStop();
        }
        catch (TypeInitializationException e)
        {
            log.Warn(() => $"Hotkey Component TelvonexJoystickModule.dll not registered {e}");
        }
    }

    /// <summary>
    /// Only the hotkey's first keypad pattern is checked against the helper's pressed-key state; a
    /// hotkey without one is never pressed here.
    /// </summary>
    public bool IsPressed(HotkeyModel hotkey)
    {
        var keypadPattern = hotkey.Patterns.FirstOrDefault(p => p.InputDevice == InputDevice.Keypad);
        if (keypadPattern == null)
            return false;

        return KeypadHelper.IsPressed(keypadPattern);
    }

    private void OnKeypadKeyUp(object sender, KeypadEventArgs e)
    {
        KeypadHelper.RemovePressedKey(e.Key);
        lock (pushedKeys)
        {
            // Key up is not gated by IsPaused. With two or more keys in the sequence nothing is
            // released; with none left, since an immediate trigger clears the list, the remembered
            // immediate hotkey is released; with exactly one, the first candidate for that key is
            // released.
            if(pushedKeys.Count > 1)
                return;
            if (pushedKeys.Count == 0)
            {
                if (immediateHotkey != null)
                    Release(immediateHotkey);
                immediateHotkey = null;
                return;
            }
        }
        var pushedHotkeys = GetPushedKeypadHotkeys();
        if (pushedHotkeys.Count > 0)
            Release(pushedHotkeys.First());
    }

    private void OnKeypadKeyDown(object sender, KeypadEventArgs e)
    {
        if (IsPaused)
        {
            log.Trace(() => $"Hotkey Keypad KeyDown ignored: IsPaused={IsPaused}");
            return;
        }
        log.Debug(() => $"Hotkey Keypad KeyDown: Key={e.Key}, KeypadId={e.KeypadId}");

        // Both the helper's pressed set, used by IsPressed, and the ordered sequence are updated
        // before matching.
        KeypadHelper.AddPressedKey(e.Key);
        AddPushedKey(e.Key, e.KeypadId);
        var pushedHotkeys = GetPushedKeypadHotkeys();

        if (!pushedHotkeys.Any())
        {
            log.Debug(() => "Hotkey Keypad: No matching hotkeys found for pushed keys");
            // No pattern starts with the sequence, so it is dropped; the display keeps the keys
            // for 200 ms before clearing.
            ClearPushedKeys(200);
        }
        else
        {
            lock (pushedKeys)
            {
                // An immediate trigger needs exactly one candidate entry that the sequence fully
                // matches; a hotkey with two keypad patterns sharing the prefix yields two entries
                // and goes through the timer instead.
                if (pushedHotkeys.Count == 1)
                {
                    var inputPattern = pushedHotkeys.First().Patterns.First(p => p.InputDevice == InputDevice.Keypad);
                    if (KeypadHelper.IsMatch(pushedKeys, inputPattern))
                    {
                        log.Debug(() => $"Hotkey Keypad: Triggering hotkey immediately: {pushedHotkeys.First().Name}");
                        // Clearing the sequence and stopping the timer keep the timer from firing
                        // the same sequence again; the display keeps the keys for 500 ms.
                        ClearPushedKeys(500);
                        triggerTimer.Stop();
                        immediateHotkey = pushedHotkeys.First();
                        Trigger(pushedHotkeys.First());
                        return;
                    }
                }
            }

            log.Debug(() => $"Hotkey Keypad: {pushedHotkeys.Count} candidate(s), starting delay timer");
            // Stop then Start restarts the countdown, so each further key extends the wait; with
            // 500 ms, keys at 0 and 300 ms make the timer fire at 800 ms.
            triggerTimer.Stop();
            triggerTimer.Start();
        }
    }

    private void TriggerTimerOnElapsed(object sender, ElapsedEventArgs e)
    {
        log.Debug(() => "Hotkey Keypad trigger timer elapsed");
        IList<KEYPAD_BUTTON> pushed;
        lock (pushedKeys)
        {
            // Snapshot taken under the lock, so matching runs on a stable copy after the shared
            // list is cleared.
            pushed = pushedKeys.ToList();
        }
        ClearPushedKeys();
        // Every working hotkey whose keypad pattern the snapshot matches is triggered, so one
        // pause can fire more than one hotkey.
        foreach (var hotkeyModel in hotkeySettings.WorkingHotkeys)
        {
            var inputPattern = hotkeyModel.Patterns.FirstOrDefault(p => p.InputDevice == InputDevice.Keypad);
            if (KeypadHelper.IsMatch(pushed, inputPattern))
            {
                Trigger(hotkeyModel);
            }
        }
    }

    private void Trigger(HotkeyModel hotkeyModel)
    {
        log.Debug(() => $"Hotkey Trigger called for hotkey: Name={hotkeyModel.Name}, Id={hotkeyModel.Id}");
        // The id is the default parameter; navigate-to-camera and navigate-to-view hotkeys that
        // carry a server id get it wrapped together with that server id.
        object parameter = hotkeyModel.Id;

        switch (hotkeyModel.Name)
        {
            case HotkeyName.NavigateToCameraById:
                if (hotkeyModel.ServerId.HasValue)
                {
                    parameter = new CameraId(hotkeyModel.Id, (Telvonex.ClientCommunication.Servers.ServerId)hotkeyModel.ServerId.Value);
                }
                break;
            case HotkeyName.NavigateToViewById:
                if (hotkeyModel.ServerId.HasValue)
                {
                    parameter = new ViewId(hotkeyModel.Id, (Telvonex.ClientCommunication.Servers.ServerId)hotkeyModel.ServerId.Value);
                }
                break;
        }

        bool triggered = false;
        // Read before the handlers run, so telemetry reports the tab that was current when the
        // hotkey fired.
        var currentTabName = CustomUIComponentHandler.GetCurrentTabTelemetryName();
        Log.Context(() =>
        {
            foreach (var hotkeyPlugin in hotkeyPlugins.Where(p => p.Hotkeys.ContainsKey(hotkeyModel.Name)))
            {
                // The plugin call is the left operand of ||, so every matching plugin is invoked
                // even after one reports handled.
                triggered = hotkeyPlugin.Hotkeys[hotkeyModel.Name](parameter) || triggered;
            }
            log.Debug(() => $"Hotkey '{hotkeyModel.Name}' result: Handled={triggered}");

            // The service notification is queued to the UI thread and not awaited, so its result
            // joins triggered only when it runs.
            dispatcherService.BeginDispatchOnUIThread(() =>
            {
                triggered = hotkeyService.SendHotkeyTriggered(hotkeyModel.Name, parameter) || triggered;
            });
        });
        if (!triggered)
        {
            log.Debug(() => $"Hotkey '{hotkeyModel.Name}' was not handled");
        }

        UserInteractionTelemetry.SendHotkeyTelemetry(hotkeyModel.Name.ToString(), triggered, currentTabName,
                "Keypad");
    }

    private IReadOnlyList<HotkeyModel> GetPushedKeypadHotkeys()
    {
        lock (pushedKeys)
        {
            // A single direct key must equal a pattern exactly; any other sequence yields
            // candidates whose pattern starts with it. Both comparisons ignore case, and a hotkey
            // appears once per matching keypad pattern.
            if (pushedKeys.Count == 1 && KeypadHelper.IsDirectKey(pushedKeys.First()))
            {
                // It is a direct key
                return (from hotkey in hotkeySettings.WorkingHotkeys
                        from hotkeyPattern in hotkey.Patterns
                        where hotkeyPattern.InputDevice == InputDevice.Keypad
                        where hotkeyPattern.Pattern.Equals(KeypadHelper.ConvertToString(pushedKeys), StringComparison.OrdinalIgnoreCase)
                        select hotkey
                    ).ToList();
            }
            return (from hotkey in hotkeySettings.WorkingHotkeys
                    from hotkeyPattern in hotkey.Patterns
                    where hotkeyPattern.InputDevice == InputDevice.Keypad
                    where hotkeyPattern.Pattern.StartsWith(KeypadHelper.ConvertToString(pushedKeys), StringComparison.OrdinalIgnoreCase)
                    select hotkey
                    ).ToList();
        }
    }

    private void Release(HotkeyModel hotkeyModel)
    {
        // Releases go only to the hotkey service, queued on the UI thread; plugins are not called.
        Log.Context(() =>
        {
            dispatcherService.BeginDispatchOnUIThread(() =>
            {
                hotkeyService.SendHotkeyReleased(hotkeyModel.Name);
            });
        });
    }

    private void DisplayWelcomeMessage()
    {
        TelvonexKeypad.ClearDisplay();
        // Product name centered on row 0; a background task clears it after 60 s unless a key
        // press has replaced it meanwhile.
        TelvonexKeypad.SetDisplayTextRow(0, productInformation.ProductName, KEYPAD_DISPLAY_ALLIGNMENT.KEYPAD_DISPLAY_CENTER);
        isShowingOldMessage = true;
        Task.Run(async () => {
            await Task.Delay(60000);
            if (isShowingOldMessage)
            {
                await dispatcherService.DispatchOnUIThreadAsync(TelvonexKeypad.ClearDisplay);
            }
        });
    }

    private void AddPushedKey(KEYPAD_BUTTON key, int keypadId)
    {
        isShowingOldMessage = false;
        lock (pushedKeys)
        {
            pushedKeys.Add(key);
        }
        // The display shows only the tail of the sequence that fits this keypad's width, read
        // under the lock.
        dispatcherService.DispatchOnUIThread(() =>
        {
            TelvonexKeypad.ClearDisplay();
            string text;
            lock (pushedKeys)
            {
                text = GetLast(KeypadHelper.ConvertToString(pushedKeys), TelvonexKeypad.GetDisplayMaxLength(keypadId));
            }
            TelvonexKeypad.SetDisplayText(text, keypadId);
        });
    }

    private static string GetLast(string source, int numberOfChars)
    {
        // Keeps the last numberOfChars characters, e.g. source 123456 with 4 gives 3456; a width
        // equal to or above the length returns the whole string.
        return numberOfChars < source.Length ? source[^numberOfChars..] : source;
    }

    private void ClearPushedKeys(int delay = 0)
    {
        isShowingOldMessage = false;
        lock (pushedKeys)
        {
            Log.Debug("Hotkey Keypad: clear pushed keys");
            pushedKeys.Clear();
        }

        // With a delay the keys stay visible and a background task clears them later unless a new
        // key arrived meanwhile; without one the display clears at once.
        if (delay > 0)
        {
            isShowingOldMessage = true;
            Task.Run(async () => {
                await Task.Delay(delay);
                if (isShowingOldMessage)
                {
                    await dispatcherService.DispatchOnUIThreadAsync(TelvonexKeypad.ClearDisplay);
                    isShowingOldMessage = false;
                }
            });
        }
        else
            dispatcherService.DispatchOnUIThread(TelvonexKeypad.ClearDisplay);
    }
}
