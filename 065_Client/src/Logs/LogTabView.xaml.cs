/*
 * Code-behind for the log tab view; it also builds the column layout used for the tab's dialog
 * settings.
 */
using Client.Configuration.Application.Settings.DialogConfiguration;

namespace Client.Logs;

/// <summary>
/// Interaction logic for LogTabView.xaml.
/// </summary>
public partial class LogTabView
{
    /// <summary>
    /// Static, so the settings are acquired once per type and shared by all instances;
    /// CreateColumnSettings is handed over as the factory.
    /// </summary>
    public static IDialogSettings Settings { get; } = DialogSettingsFactory.Acquire<LogTabView>(CreateColumnSettings);

    public LogTabView()
    {
        InitializeComponent();
    }

    private static DialogSettings CreateColumnSettings()
    {
        var settings = new DialogSettings();
        settings.Register("Time", DefaultColumnWidths.DateAndTime, true);
        settings.Register("Description", DefaultColumnWidths.AggregatedLogsDescription, true);
        settings.Register("Category", DefaultColumnWidths.Category, true);
        settings.Register("Server", DefaultColumnWidths.ServerName, true);
        // LogGroup reuses the Category width and the Windows column reuses the user-name width
        // rather than having their own defaults.
        settings.Register("LogGroup", DefaultColumnWidths.Category, true);
        settings.Register("User", DefaultColumnWidths.DomainAndUserNames, true);
        settings.Register("Computer", DefaultColumnWidths.ComputerName, true);
        settings.Register("Component", DefaultColumnWidths.ComponentName, true);
        settings.Register("Windows", DefaultColumnWidths.DomainAndUserNames, true);
        return settings;
    }
}
