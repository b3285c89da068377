/*
 * Finds which other hotkey already uses a given input pattern on a given device, so a pattern can
 * be checked for uniqueness before it is assigned. The search runs over the supplied view-model
 * list when one is given, and otherwise over the settings' working hotkeys. The same filter
 * applies to both sources.
 */
using Telvonex.UI.Mvvm.ConcurrentCollection;
using System;
using System.Linq;
using Client.Application.Hotkey.HotkeyTab;
using Client.Application.Hotkey.Settings;

namespace Client.Application.Hotkey.Private;

internal class HotkeyValidator : IHotkeyValidator
{
    private readonly IHotkeySettings hotkeySettings;

    public HotkeyValidator(IHotkeySettings hotkeySettings)
    {
        this.hotkeySettings = hotkeySettings;
    }

    public bool IsPatternUnique(string pattern, InputDevice device, HotkeyModel hotkeyModel, ConcurrentObservableCollection<HotkeyViewModel> hotkeyList)
    {
        return GetConflictedHotkey(pattern, device, hotkeyModel, hotkeyList) == null;
    }

    public HotkeyModel GetConflictedHotkey(string pattern, InputDevice device, HotkeyModel hotkeyModel, ConcurrentObservableCollection<HotkeyViewModel> hotkeyList = null)
    {
        // An empty pattern or a default model counts as having no conflict, so IsPatternUnique
        // returns true for it.
        if (string.IsNullOrEmpty(pattern) || hotkeyModel == default)
        {
            return null;
        }

        if (hotkeyList != null)
        {
            // Skips the hotkey being edited and hotkeys whose server is disconnected. The first
            // remaining hotkey with a pattern on the same device and an ordinally equal string
            // wins, so "Ctrl+A" does not clash with "ctrl+a".
            return hotkeyList
                .Where(hotkeyViewModel => !hotkeyViewModel.Hotkey.IsSame(hotkeyModel) && !hotkeyViewModel.Hotkey.IsServerDisconnected)
                .SelectMany(hotkeyViewModel => hotkeyViewModel.Hotkey.Patterns, (hotkeyViewModel, hotkeyPattern) => new { hotkeyViewModel, hotkeyPattern })
                .Where(a => a.hotkeyPattern.InputDevice == device && string.Equals(pattern, a.hotkeyPattern.Pattern, StringComparison.Ordinal))
                .Select(a => a.hotkeyViewModel.Hotkey)
                .FirstOrDefault();
        }
        return this.hotkeySettings.WorkingHotkeys
            .Where(hotkey => !hotkey.IsSame(hotkeyModel) && !hotkey.IsServerDisconnected)
            .SelectMany(hotkey => hotkey.Patterns, (hotkey, hotkeyPattern) => new { hotkey, hotkeyPattern })
            .Where(a => a.hotkeyPattern.InputDevice == device && string.Equals(pattern, a.hotkeyPattern.Pattern, StringComparison.Ordinal))
            .Select(a => a.hotkey)
            .FirstOrDefault();
    }
}
