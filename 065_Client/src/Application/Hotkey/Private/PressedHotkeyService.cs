/*
 * Answers whether a named hotkey is currently held by looking up its working definition and asking
 * each hotkey device plugin.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.DependencyInjection;
using Client.Application.Hotkey.Settings;

namespace Client.Application.Hotkey.Private;

/// <summary>
/// Hotkey PressedHotkeyService service
/// </summary>
[SingleInstance]
internal class PressedHotkeyService : IPressedHotkeyService
{
    private readonly IHotkeySettings hotkeySettings;
    private readonly IEnumerable<IHotkeyDevicePlugin> plugins;

    public PressedHotkeyService(IHotkeySettings hotkeySettings, IEnumerable<IHotkeyDevicePlugin> plugins)
    {
        this.hotkeySettings = hotkeySettings;
        this.plugins = plugins;
    }

    public bool IsPressed(HotkeyName hotkey)
    {
        var hotkeyModel = hotkeySettings.WorkingHotkeys.FirstOrDefault(h => h.Name == hotkey);
        // Only the first working hotkey with that name is checked; an unknown name gives false,
        // and any one plugin reporting pressed gives true.
        return hotkeyModel != null && plugins.Any(p => p.IsPressed(hotkeyModel));
    }
}
