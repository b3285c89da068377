/*
 * Hotkey settings: hotkeys in a dictionary keyed by string, plus flags for loading defaults and
 * upgrading.
 */
namespace Client.Application.Hotkeys.Settings
{
    using System.Collections.Generic;

    public interface IHotkeyClientSettings
    {
        Dictionary<string, HotkeyDO> Hotkeys { get; set; }

        bool ShouldLoadDefaultHotkeys { get; set; }

        bool ShouldUpgradeHotkeys { get; set; }
    }
}
