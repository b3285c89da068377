/*
 * Turns jog-shuttle device input into hotkey events. Start starts the device and attaches
 * handlers. A key press stores the key index and triggers every working hotkey whose first Jog
 * pattern names that index; a key release clears the index and sends the released event for the
 * same hotkeys. Jog and shuttle movements are passed on unchanged through this service's own
 * events. IsPressed compares the one stored key index against a hotkey's Jog pattern.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Client.Application.Hotkey.Settings;
using Client.Common;
using Client.Common.Telemetering;
using Telvonex.UI.Telemetry;

namespace Client.Application.Hotkey.Private;

[SingleInstance]
internal class JogService : IJogService, IHotkeyDevicePlugin
{
    private readonly IEnumerable<IHotkeyPlugin> hotkeyPlugins;
    private readonly IHotkeyService hotkeyService;
    private readonly IHotkeySettings hotkeySettings;
    private readonly ILog log = Log.Create();
    /// <summary>
    /// Null while no jog key is down. A second key down overwrites it, and any key up clears it.
    /// </summary>
    private int? pressedKey;

    public JogService(
        IEnumerable<IHotkeyPlugin> hotkeyPlugins,
        IHotkeyService hotkeyService,
        IHotkeySettings hotkeySettings)
    {
        this.hotkeyPlugins = hotkeyPlugins;
        this.hotkeyService = hotkeyService;
        this.hotkeySettings = hotkeySettings;
    }

    public event EventHandler<JogShuttleEventArgs> JogMoved;
    public event EventHandler<JogShuttleEventArgs> ShuttleMoved;
    /// <summary>
    /// Suppresses key-down handling only. Key-up still runs, so a hotkey pressed before pausing
    /// still gets its release.
    /// </summary>
    public bool IsPaused { get; set; }

    public void Start()
    {
        this.log.Debug(() => "Hotkey JogService starting");
        try
        {
            // Accessing the device type throws TypeInitializationException when its static
            // initialization fails. In that case the handlers below are never attached, and no
            // device events reach this service.
            TelvonexJogShuttle.JogShuttleStart();
        }
        catch (TypeInitializationException e)
        {
            log.Warn(() => $"Hotkey Component TelvonexJoystickModule.dll not registered {e}");
            return;
        }

        TelvonexJogShuttle.KeyDown += OnJogKeyDown;
        TelvonexJogShuttle.KeyUp += OnJogKeyUp;
        TelvonexJogShuttle.JogMoved += OnJogMoved;
        TelvonexJogShuttle.ShuttleMoved += OnShuttleMoved;
    }

    public void Stop()
    {
        try
        {
            // Handlers are detached before JogShuttleStop. The same initialization failure is
            // caught here, so Stop can follow a failed Start.
            TelvonexJogShuttle.KeyDown -= OnJogKeyDown;
            TelvonexJogShuttle.KeyUp -= OnJogKeyUp;
            TelvonexJogShuttle.JogMoved -= OnJogMoved;
            TelvonexJogShuttle.ShuttleMoved -= OnShuttleMoved;
            TelvonexJogShuttle.JogShuttleStop();
        }
        catch (TypeInitializationException e)
        {
            log.Warn(() => $"Hotkey Component TelvonexJoystickModule.dll not registered {e}");
        }
    }

    public bool IsPressed(HotkeyModel hotkey)
    {
        // Only the hotkey's first Jog pattern counts, so a hotkey without one is never reported as
        // pressed.
        HotkeyPattern hotkeyPattern = hotkey.Patterns.FirstOrDefault(p => p.InputDevice == InputDevice.Jog);
        if (hotkeyPattern is null || pressedKey is null)
        {
            return false;
        }

        return JogHelper.IsMatch(pressedKey.Value, hotkeyPattern);
    }

    private void OnJogKeyUp(object sender, JogShuttleEventArgs e)
    {
        this.log.Debug(() => $"Hotkey Jog KeyUp: KeyDownIndex={e.KeyDownIndex}");
        // Cleared before matching, with no pause check, so releases go out even while paused.
        pressedKey = null;

        foreach (HotkeyModel hotkey in hotkeySettings.WorkingHotkeys)
        {
            HotkeyPattern hotkeyPattern = hotkey.Patterns.FirstOrDefault(p => p.InputDevice == InputDevice.Jog);

            // A hotkey without a Jog binding yields a null pattern, which IsMatch rejects.
            if (JogHelper.IsMatch(e.KeyDownIndex, hotkeyPattern))
            {
                Release(hotkey);
            }
        }
    }

    private void OnJogKeyDown(object sender, JogShuttleEventArgs e)
    {
        if (IsPaused)
        {
            this.log.Trace(() => $"Hotkey Jog KeyDown ignored: IsPaused={IsPaused}");
            return;
        }

        this.log.Debug(() => $"Hotkey Jog KeyDown: KeyDownIndex={e.KeyDownIndex}");
        pressedKey = e.KeyDownIndex;

        foreach (HotkeyModel hotkey in hotkeySettings.WorkingHotkeys)
        {
            HotkeyPattern hotkeyPattern = hotkey.Patterns.FirstOrDefault(p => p.InputDevice == InputDevice.Jog);

            if (JogHelper.IsMatch(e.KeyDownIndex, hotkeyPattern))
            {
                Trigger(hotkey);
            }
        }
    }

    private void OnJogMoved(object sender, JogShuttleEventArgs e)
    {
        JogMoved?.Invoke(this, e);
    }

    private void OnShuttleMoved(object sender, JogShuttleEventArgs e)
    {
        ShuttleMoved?.Invoke(this, e);
    }

    private void Trigger(HotkeyModel hotkeyModel)
    {
        this.log.Debug(() => $"Hotkey Trigger called for hotkey: Name={hotkeyModel.Name}, Id={hotkeyModel.Id}");

        // The hotkey Id is the default parameter. Camera and view navigation hotkeys that have a
        // server id instead get a CameraId or ViewId pairing the Id with that server.
        object parameter = hotkeyModel.Id;
        switch (hotkeyModel.Name)
        {
            case HotkeyName.NavigateToCameraById:
                if (hotkeyModel.ServerId.HasValue)
                {
                    parameter = new CameraId(hotkeyModel.Id, (ServerId)hotkeyModel.ServerId.Value);
                }

                break;
            case HotkeyName.NavigateToViewById:
                if (hotkeyModel.ServerId.HasValue)
                {
                    parameter = new ViewId(hotkeyModel.Id, (ServerId)hotkeyModel.ServerId.Value);
                }

                break;
            default:
                break;
        }

        bool triggered = false;
        // Captured before any handler runs, so telemetry records the tab that was current at the
        // press.
        string currentTabTelemetryName = CustomUIComponentHandler.GetCurrentTabTelemetryName();

        Log.Context(() =>
        {
            foreach (IHotkeyPlugin plugin in this.hotkeyPlugins.Where(p => p.Hotkeys.ContainsKey(hotkeyModel.Name)))
            {
                // The handler call is placed first so every matching plugin runs even after one
                // returns true. triggered ends true if any plugin, or any subscriber of the
                // service event, handled the hotkey.
                triggered = plugin.Hotkeys[hotkeyModel.Name].Invoke(parameter) || triggered;
            }

            this.log.Debug(() => $"Hotkey '{hotkeyModel.Name}' result: Handled={triggered}");

            triggered = this.hotkeyService.SendHotkeyTriggered(hotkeyModel.Name, parameter) || triggered;
        });

        if (!triggered)
        {
            this.log.Debug(() => $"Hotkey '{hotkeyModel.Name}' was not handled");
        }

        // Sent whether or not the hotkey was handled, tagged with the source "Jog".
        UserInteractionTelemetry.SendHotkeyTelemetry(hotkeyModel.Name.ToString(), triggered, currentTabTelemetryName, "Jog");
    }

    private void Release(HotkeyModel hotkeyModel)
    {
        Log.Context(() =>
        {
            // The handled result of the release is ignored.
            hotkeyService.SendHotkeyReleased(hotkeyModel.Name);
        });
    }
}
