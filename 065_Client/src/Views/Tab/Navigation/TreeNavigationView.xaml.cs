using System.Windows.Controls;
using Telvonex.Core.Threading;
using Client.Common.UI.Controls.TreeView;

namespace Client.Views.Tab.Navigation
{
    /// <summary>
    /// Interaction logic for TreeNavigationView.xaml
    /// </summary>
    public partial class TreeNavigationView : UserControl
    {
        public TreeNavigationView()
        {
            // Loads the XAML-defined tree view and the add-view button.
            InitializeComponent();
        }

        /// <summary>
        /// The tree's selection (its own get-only SelectedItems) is handed to the view model once per change; a single
        /// item there navigates the tab, and the edit, delete and double-click act on it.
        /// </summary>
        private void OnTreeSelectionChanged(object sender, EventArgs<MultiSelectTreeViewSelectionAction> e)
        {
            if (e.Data != MultiSelectTreeViewSelectionAction.Selected || DataContext is not INavigationViewModel viewModel)
                return;

            viewModel.SelectedItems.Clear();
            foreach (var item in NavigationMultiSelectTreeView.SelectedItems)
                viewModel.SelectedItems.Add(item);
        }
    }
}
