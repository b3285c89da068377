/*
 * Shows a port list with a search box and a column layout built once for the type from five
 * registered columns. On each search text change, the view model's FilterOnPredicate is attached
 * to the list's default collection view, and the view is refreshed so items are checked again.
 */
using System.Windows.Controls;
using System.Windows.Data;
using Client.Common.UI.Controls;
using Client.Configuration.Application.Settings.DialogConfiguration;

namespace Client.Configuration.IO.UI
{
    public partial class IOPortsView : UserControl
    {
        public IOPortsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Built once per type, from the column layout below.
        /// </summary>
        /// <summary>
        /// Filters the port list with the view model's predicate on the search text.
        /// </summary>
        private void OnSearchTextChanged(object sender, TextEventArgs e)
        {
            // Does nothing when the DataContext is not an IOPortsViewModel or the list has no
            // items source yet.
            if (DataContext is IOPortsViewModel viewModel && CameraListView.ItemsSource != null)
            {
                // The default view is shared by every control bound to the same source, so the
                // filter applies to all of them.
                var view = CollectionViewSource.GetDefaultView(CameraListView.ItemsSource);
                view.Filter = viewModel.FilterOnPredicate;
                view.Refresh();
            }
        }

        /// <summary>
        /// Created once for the type, with GetColumnSettings passed as the method that builds the
        /// default column layout.
        /// </summary>
        public static IDialogSettings Settings { get; } = DialogSettingsFactory.Acquire<IOPortsView>(GetColumnSettings);

        private static DialogSettings GetColumnSettings()
        {
            var settings = new DialogSettings();
            settings.Register("PortIdentifier", DefaultColumnWidths.IOPortIdentifier, true);
            settings.Register("Type", DefaultColumnWidths.IOPortTypeWithIcon, true);
            settings.Register("Name", DefaultColumnWidths.IOPortName, true);
            settings.Register("ActiveState", DefaultColumnWidths.IOPortActiveState, true);
            settings.Register("InactiveState", DefaultColumnWidths.IOPortInactiveState, true);
            return settings;
        }
    }
}
