/*
 * Maps tab-related values. A hotkey name from the application's hotkey settings becomes the
 * identifier of the tab it opens. A tab view model becomes a telemetry record in the Tab category
 * that carries its group, identifier, name, instance id and meta info.
 */
using System;
using CA.Core.Telemetering;
using CA.Core.Telemetering.Models;
using Client.Tabs.Settings;

namespace Client.Tabs;

internal static class Converter
{
    public static TabIdentifier ToHotkeyName(Application.Hotkey.Settings.HotkeyName name)
    {
        // Only the four open-tab hotkeys have a tab identifier; any other value throws
        // ArgumentOutOfRangeException, so a new hotkey name needs its own arm here before it
        // reaches this method.
        return name switch
        {
            Application.Hotkey.Settings.HotkeyName.OpenViews => TabIdentifier.LiveView,
            Application.Hotkey.Settings.HotkeyName.OpenLogs => TabIdentifier.Logs,
            Application.Hotkey.Settings.HotkeyName.OpenConfiguration => TabIdentifier.Configuration,
            Application.Hotkey.Settings.HotkeyName.OpenHotkey => TabIdentifier.Hotkeys,
            _ => throw new ArgumentOutOfRangeException(nameof(name)),
        };
    }

    public static TelemetryRecord ToTelemetryRecord(this ITabViewModel tab, string? label = null)
    {
        // Label stays null unless one is passed; the group, identifier and instance ids are stored
        // as their ToString text.
        return new()
        {
            Label = label,
            Category = TelemetryCategory.Tab,
            Properties = new TelemetryProperties
            {
                { TelemetryProperty.TabGroupId, tab.TabGroupId.ToString() },
                { TelemetryProperty.TabIdentifier, tab.Identifier.ToString() },
                { TelemetryProperty.TabName, tab.Name },
                { TelemetryProperty.TabInstanceId, tab.TabId.ToString() },
                { TelemetryProperty.TelemetryMetaInfo, tab.TelemetryMetaInfo }
            }
        };
    }
}
