using System.Windows;
using System.Windows.Controls;

namespace Client.Views.Tab.Playback.BodyWornMetadata
{
    /// <summary>
    /// Interaction logic for BodyWornMetadataControlView.xaml
    /// </summary>
    public partial class BodyWornMetadataControlView : UserControl
    {
        /// <summary>
        /// Only loads the XAML-defined content and holds no logic.
        /// </summary>
        public BodyWornMetadataControlView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hands the recordings the user selects to the view model's SelectedItems, which go-to and edit-event act on.
        /// </summary>
        private void OnMetadataSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selectedItems = (DataContext as BodyWornMetadataControlViewModel)?.SelectedItems;
            if (selectedItems == null)
            {
                return;
            }

            foreach (var item in e.RemovedItems)
            {
                selectedItems.Remove(item);
            }

            foreach (var item in e.AddedItems)
            {
                if (!selectedItems.Contains(item))
                {
                    selectedItems.Add(item);
                }
            }
        }
    }
}
