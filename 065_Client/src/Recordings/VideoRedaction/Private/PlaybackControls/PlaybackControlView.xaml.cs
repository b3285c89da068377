/*
 * Code-behind for a WPF user control; its constructor only calls InitializeComponent, which loads
 * the XAML-defined visual tree.
 */
using System.Windows.Controls;

namespace Client.Recordings.VideoRedaction.Private.PlaybackControls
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
    }
}
