using Client.Common.UI.UIHelpers.ListViewOrder;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Telvonex.ClientCommunication.Servers;
using Telvonex.DependencyInjection;
using Client.Configuration.Application.Settings.DialogConfiguration;
using Client.Properties;
using Client.Common.UI.UIHelpers;

namespace Client.Recordings.ExternalData.Private;

/// <summary>
/// Interaction logic for ExternalDataTabView.
/// </summary>
public partial class ExternalDataTabView : UserControl
{
    private readonly IServerInformationService serverInformationService;
    /// <summary>
    /// WPF can raise Loaded and Unloaded more than once. This flag keeps each subscribe and
    /// unsubscribe to exactly one time.
    /// </summary>
    private bool loaded;

    /// <summary>
    /// Initializes a new instance of the <see cref="ExternalDataTabView"/> class.
    /// </summary>
    public ExternalDataTabView()
    {
        InitializeComponent();
        serverInformationService = ServiceResolver.Resolve<IServerInformationService>();
    }

    /// <summary>
    /// Gets the dialog settings.
    /// Use this together with the static column names property to get the settings for a specific column.
    /// </summary>
    public static IDialogSettings Settings { get; } = DialogSettingsFactory.Acquire<ExternalDataTabView>(CreateDialogSettings);

    /// <summary>
    /// Static read-only list of column names registered and used within this view.
    /// Use this together with the dialog settings to get the settings for a specific column.
    /// </summary>
    public static IList<string> StaticColumnNames { get; } = new List<string>
    {
        Client.Properties.Resources.Time,
        Client.Properties.Resources.ExternalDataSideBar_Source,
        Client.Properties.Resources.Server
    };

    /// <summary>
    /// Handles both adds and removes. Visibility is recomputed from the current server count, not
    /// from the event arguments.
    /// </summary>
    private void HandleNumberOfServersChanged(object? sender, ServersChangedEventArgs e)
    {
        // If only single relay server is used, then there is no need to show server information
        GridViewColumnBehaviors.SetIsVisible(SearchDataServerColumn, serverInformationService.HasMoreThanOneServer);
        // The order behavior must refresh after the visibility change, or the search list keeps
        // showing its old column set.
        SearchDataDynamicListViewOrderBehavior.UpdateColumns();

        GridViewColumnBehaviors.SetIsVisible(LiveDataServerColumn, serverInformationService.HasMoreThanOneServer);
        // The live grid has no DynamicColumnsBehavior, so its server column is physically removed
        // or re-inserted here.
        ShowOrHideLiveDataServerColumn();
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        if (loaded)
        {
            return;
        }

        loaded = true;

        serverInformationService.ServerAdded += HandleNumberOfServersChanged;
        serverInformationService.ServerRemoved += HandleNumberOfServersChanged;

        // If only single relay server is used, then there is no need to show server information
        GridViewColumnBehaviors.SetIsVisible(SearchDataServerColumn, serverInformationService.HasMoreThanOneServer);
        GridViewColumnBehaviors.SetIsVisible(LiveDataServerColumn, serverInformationService.HasMoreThanOneServer);
    }

    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        if (!loaded)
        {
            return;
        }

        loaded = false;

        // Unsubscribing stops the service's event delegates from keeping this view referenced
        // after it unloads.
        serverInformationService.ServerAdded -= HandleNumberOfServersChanged;
        serverInformationService.ServerRemoved -= HandleNumberOfServersChanged;
    }

    /// <summary>
    /// Hands the sources the user picks to the view model's SelectedDataSources, which the search and the live filter use.
    /// </summary>
    private void OnDataSourcesSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (DataContext is ExternalDataTabViewModel viewModel)
        {
            viewModel.SelectedDataSources = DataSourcesListBox.SelectedItems.Cast<Client.Common.UI.Controls.MultiSelectComboBox.IMultiSelectComboBoxItemModel>().ToList();
        }
    }

    /// <summary>
    /// An image field of a result shown in a list: its picture is fetched (in batches) while it is loaded.
    /// </summary>
    private void OnImageLoaded(object sender, RoutedEventArgs e)
    {
        if (DataContext is ExternalDataTabViewModel viewModel
            && ((FrameworkElement)sender).DataContext is KeyValuePair<string, IExternalDataFieldValue> { Value: FieldValue.ExternalDataImageFieldValue imageFieldValue })
        {
            viewModel.ImageLoadedCommand.Execute(imageFieldValue);
        }
    }

    /// <summary>
    /// An image field scrolled out or removed: its pending fetch is dropped.
    /// </summary>
    private void OnImageUnloaded(object sender, RoutedEventArgs e)
    {
        if (DataContext is ExternalDataTabViewModel viewModel
            && ((FrameworkElement)sender).DataContext is KeyValuePair<string, IExternalDataFieldValue> { Value: FieldValue.ExternalDataImageFieldValue imageFieldValue })
        {
            viewModel.ImageUnloadedCommand.Execute(imageFieldValue);
        }
    }

    private static DialogSettings CreateDialogSettings()
    {
        var settings = new DialogSettings();

        // The register keys are literal English names, not the localized texts in
        // StaticColumnNames.
        settings.Register("Time", DefaultColumnWidths.DataSearchTime, true);
        settings.Register("Source", DefaultColumnWidths.DataSearchSource, true);
        settings.Register("Server", DefaultColumnWidths.DataSearchServer, true);

        return settings;
    }

    private void ShowOrHideLiveDataServerColumn()
    {
        // Removing a column that is already absent does nothing.
        if (!GridViewColumnBehaviors.GetIsVisible(LiveDataServerColumn))
        {
            LiveDataGridView.Columns.Remove(LiveDataServerColumn);
        }
        else
        {
            if (!LiveDataGridView.Columns.Contains(LiveDataServerColumn))
            {
                // Index 2 puts the column after Time and Source, the same order as in the XAML.
                LiveDataGridView.Columns.Insert(2, LiveDataServerColumn);
            }
        }
    }
}
