using System.Windows.Controls;

namespace Client.Recording.WorkspaceRecordings.Playback.Private
{
    /// <summary>
    /// The playback's media buttons; PlaybackControl checks PlayPauseButton while playback is paused.
    /// </summary>
    public partial class MediaControls : UserControl
    {
        public MediaControls()
        {
            InitializeComponent();
        }
    }
}
