/*
 * Code-behind for the playback control panel; once loaded, it makes the speed combo box's
 * drop-down popup open above the box.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Client.Common.UI.UIHelpers;

namespace Client.Views.Navigation.Playback.Private
{
    public partial class PlaybackControlView : UserControl
    {
        public PlaybackControlView()
        {
            this.InitializeComponent();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            var popup = this.SpeedRatioComboBox.FindChild<Popup>();
            popup.Placement = PlacementMode.Top;
        }
    }
}
