/*
 * Shows the close button while the pointer is over the map view, but only if the button is enabled
 * and the view model is neither in playback mode nor expanded; leaving the view collapses it
 * again.
 */
using System.Windows;
using System.Windows.Input;

namespace Client.Views.Map
{
    public partial class MapView
    {
        public MapView()
        {
            InitializeComponent();
        }
        
        private void MapView_OnMouseEnter(object sender, MouseEventArgs e)
        {
            MapViewModel mapViewModel = (MapViewModel)DataContext;
            if (CloseButton.IsEnabled && !mapViewModel.IsPlaybackMode && !mapViewModel.IsExpanded)
            {   
                CloseButton.Visibility = Visibility.Visible;
            }
        }
        
        private void MapView_OnMouseLeave(object sender, MouseEventArgs e)
        {
            CloseButton.Visibility = Visibility.Collapsed;
        }
    }
}
