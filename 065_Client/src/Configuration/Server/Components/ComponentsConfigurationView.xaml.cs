using Client.Configuration.Application.Settings.DialogConfiguration;

namespace Client.Configuration.Server.Components;

public partial class ComponentsConfigurationView
{
    /// <summary>
    /// Static, so the settings are acquired once per type. GetColumnSettings is passed in to supply
    /// the column defaults.
    /// </summary>
    public static IDialogSettings Settings { get; } =
        DialogSettingsFactory.Acquire<ComponentsConfigurationView>(GetColumnSettings);

    /// <summary>
    /// Each key pairs a grid column with its default width.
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

    /// <summary>
    /// Hands the list's selection to the page, whose commands act on the selected components.
    /// </summary>
    private void OnComponentsSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
    {
        if (DataContext is not ComponentsConfigurationViewModel viewModel)
        {
            return;
        }

        foreach (ComponentViewModel item in e.RemovedItems)
        {
            viewModel.SelectedComponents.Remove(item);
        }

        foreach (ComponentViewModel item in e.AddedItems)
        {
            viewModel.SelectedComponents.Add(item);
        }
    }
}
