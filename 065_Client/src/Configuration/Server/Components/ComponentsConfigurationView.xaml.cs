/*
 * Code-behind for the components configuration list. Its static Settings come once from
 * DialogSettingsFactory, with GetColumnSettings supplying default widths for eight named columns.
 */
using Client.Configuration.Application.Settings.DialogConfiguration;

namespace Client.Configuration.Server.Components;

public partial class ComponentsConfigurationView
{
    public static IDialogSettings Settings { get; } =
        DialogSettingsFactory.Acquire<ComponentsConfigurationView>(GetColumnSettings);

    /// <summary>
    /// Builds a fresh DialogSettings with one Register call per column key, each using its default
    /// width from DefaultColumnWidths.
    /// </summary>
    private static DialogSettings GetColumnSettings()
    {
        var settingsData = new DialogSettings();
        settingsData.Register("Name", DefaultColumnWidths.ComponentName);
        settingsData.Register("Version", DefaultColumnWidths.ComponentVersion);
        settingsData.Register("BundledVersion", DefaultColumnWidths.BundledVersion);
        settingsData.Register("Status", DefaultColumnWidths.ComponentStatus);
        settingsData.Register("Publisher", DefaultColumnWidths.ComponentPublisher);
        settingsData.Register("ServerName", DefaultColumnWidths.ServerName);
        settingsData.Register("Required", DefaultColumnWidths.Required);
        settingsData.Register("Disabled", DefaultColumnWidths.Disabled);
        return settingsData;
    }

    public ComponentsConfigurationView()
    {
        InitializeComponent();
    }
}
