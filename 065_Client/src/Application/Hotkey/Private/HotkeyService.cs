using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Client.Application.Hotkey.Settings;
using System;

namespace Client.Application.Hotkey.Private;

/// <summary>
/// Service for hotkeys  event notifications.
/// This service is used by external plugins to send single, toggled or activated events.
/// It is also used by the hotkey setting plugin to react on any change of the hotkey configuration.
/// </summary>
[SingleInstance]
internal class HotkeyService : IHotkeyService
{
    private readonly ILog log = Log.Create();

    public event EventHandler<EventArgs> HotkeyChanged;
    public event EventHandler<HotkeyEventArgs> HotkeyTriggered;
    public event EventHandler<HotkeyEventArgs> HotkeyReleased;

    /// <summary>
    /// Subscribers run synchronously on the caller's thread and share one args object.
    /// </summary>
    public bool SendHotkeyTriggered(HotkeyName name, object parameter = null)
    {
        // The count is only used for logging and is taken before invoking, so it is a snapshot.
        var subscriberCount = HotkeyTriggered?.GetInvocationList().Length ?? 0;
        this.log.Debug(() => $"Hotkey SendHotkeyTriggered: Name={name}, Parameter={parameter}, Subscribers={subscriberCount}");

        var args = new HotkeyEventArgs(name, parameter);
        HotkeyTriggered?.Invoke(this, args);

        this.log.Debug(() => $"Hotkey SendHotkeyTriggered completed: Name={name}");

        // True if any subscriber set Handled. With no subscribers this is always false.
        return args.Handled;
    }

    public bool SendHotkeyReleased(HotkeyName name)
    {
        var subscriberCount = HotkeyReleased?.GetInvocationList().Length ?? 0;
        this.log.Debug(() => $"Hotkey SendHotkeyReleased: Name={name}, Subscribers={subscriberCount}");

        var args = new HotkeyEventArgs(name, null);
        HotkeyReleased?.Invoke(this, args);

        this.log.Debug(() => $"Hotkey SendHotkeyReleased completed: Name={name}");

        // Same rule as for triggered: false unless a subscriber marks the args handled.
        return args.Handled;
    }

    public void SendHotkeyChangedEvent()
    {
        this.log.Debug(() => "Hotkey SendHotkeyChangedEvent");

        // Carries no details; listeners must re-read the hotkey configuration themselves.
        HotkeyChanged?.Invoke(this, EventArgs.Empty);
    }
}
