/*
 * Code-behind for the configuration view: it filters the "Items" collection view by the view
 * model's filter text and refreshes that view whenever the search text changes.
 */
using System.Windows.Controls;
using System.Windows.Data;
using Client.Application.Workspace;

namespace Client.Configuration.Workspace.Private
{
    internal partial class ConfigurationControl : UserControl, IConfigurationControl
    {
        public ConfigurationControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This explicit implementation forwards to the element's own DataContext, so binding and
        /// callers through the interface share one value.
        /// </summary>
        object IWorkspaceControl.DataContext { get => DataContext; set => DataContext = value; }

        private void OnFilter(object sender, FilterEventArgs e)
        {
            // If the DataContext is not the view model, Matches receives a null filter.
            e.Accepted = Tab.ConfigurationTabView.Matches(e.Item, (DataContext as IConfigurationControlViewModel)?.Filter);
        }

        private void OnFilterChanged(object sender, TextChangedEventArgs e)
        {
            ((CollectionViewSource)Resources["Items"]).View?.Refresh();
        }
    }
}
