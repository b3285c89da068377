using Client.Configuration.Application.Settings.DialogConfiguration;

namespace Client.Logs;

/// <summary>
/// Interaction logic for LogTabView.xaml.
/// </summary>
public partial class LogTabView
{
    /// <summary>
    /// Built once per process, and shared by every LogTabView instance.
    /// </summary>
    public static IDialogSettings Settings { get; } = DialogSettingsFactory.Acquire<LogTabView>(CreateColumnSettings);

    public LogTabView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// A list view's selected items can't be bound, so the selection is handed to the view model's
    /// SelectedItems here; the acknowledge, recording, procedure and details commands act on it.
    /// </summary>
    private void OnSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
    {
        if (DataContext is not LogTabViewModel viewModel)
        {
            return;
        }

        foreach (var item in e.RemovedItems)
        {
            viewModel.SelectedItems.Remove(item);
        }

        foreach (var item in e.AddedItems)
        {
            viewModel.SelectedItems.Add(item);
        }

        System.Windows.Input.CommandManager.InvalidateRequerySuggested();
    }

    /// <summary>
    /// Registers each log column with a default width. Two columns borrow another column's width
    /// constant: LogGroup uses Category's and Windows uses DomainAndUserNames'.
    /// </summary>
    private static DialogSettings CreateColumnSettings()
    {
        var settings = new DialogSettings();
        settings.Register("Time", DefaultColumnWidths.DateAndTime, true);
        settings.Register("Description", DefaultColumnWidths.AggregatedLogsDescription, true);
        settings.Register("Category", DefaultColumnWidths.Category, true);
        settings.Register("Server", DefaultColumnWidths.ServerName, true);
        settings.Register("LogGroup", DefaultColumnWidths.Category, true);
        settings.Register("User", DefaultColumnWidths.DomainAndUserNames, true);
        settings.Register("Computer", DefaultColumnWidths.ComputerName, true);
        settings.Register("Component", DefaultColumnWidths.ComponentName, true);
        settings.Register("Windows", DefaultColumnWidths.DomainAndUserNames, true);
        return settings;
    }
}
