using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Tab
{
    public partial class ConfigurationTabView : UserControl
    {
        public ConfigurationTabView()
        {
            // Loads the XAML markup; named elements stay null until this call returns.
            InitializeComponent();
        }

        /// <summary>
        /// An item stays in the menu when the filter is empty or one of its filterable values contains the filter.
        /// </summary>
        internal static bool Matches(object item, string filter)
        {
            return string.IsNullOrWhiteSpace(filter)
                || (item is IFilterable filterable && filterable.GetFilterableObjects().Any(o => o?.ToString().IndexOf(filter.Trim(), StringComparison.CurrentCultureIgnoreCase) >= 0));
        }

        private void OnFilter(object sender, FilterEventArgs e)
        {
            e.Accepted = Matches(e.Item, (DataContext as ConfigurationTabViewModel)?.Filter);
        }

        private void OnFilterChanged(object sender, TextChangedEventArgs e)
        {
            ((CollectionViewSource)Resources["Items"]).View?.Refresh();
        }
    }
}
