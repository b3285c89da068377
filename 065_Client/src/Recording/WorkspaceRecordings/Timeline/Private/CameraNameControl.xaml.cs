using System.Windows.Controls;

namespace Client.Recording.WorkspaceRecordings.Timeline.Private
{
    /// <summary>
    /// The camera name at the start of a camera row (its data context is the row's camera recordings); the timeline
    /// leaves clicks on it to the name row instead of moving the marker.
    /// </summary>
    public partial class CameraNameControl : UserControl
    {
        public CameraNameControl()
        {
            InitializeComponent();
        }
    }
}
