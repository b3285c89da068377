using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Client.Common.UI.UIHelpers;

namespace Client.Views.Tab.Playback.Private
{
    /// <summary>
    /// Interaction logic for PlaybackControlView.xaml
    /// </summary>
    public partial class PlaybackControlView : UserControl
    {
        public PlaybackControlView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs on Loaded because the Popup only exists once the ComboBox template is applied; Top
        /// makes the list open above the box.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Force the ComboBox drop down to open upward.
            Popup popup = DataBindingHelper.FindChild<Popup>(SpeedRatioComboBox, null);
            popup.Placement = PlacementMode.Top;
        }
    }
}
