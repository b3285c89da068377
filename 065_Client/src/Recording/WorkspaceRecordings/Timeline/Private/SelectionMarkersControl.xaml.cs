/*
 * Code-behind that forwards the marker control's size changes and thumb drags to the
 * SelectionMarkersControlViewModel in its DataContext. Each drag step passes the thumb's
 * horizontal change together with the recordings that the enclosing PlaybackControl is currently
 * playing.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using Client.Common.UI.UIHelpers;
using Client.Recording.WorkspaceRecordings.Playback;

namespace Client.Recording.WorkspaceRecordings.Timeline.Private
{
    /// <summary>
    /// A left and a right mark to select an area of the timeline.
    /// </summary>
    public partial class SelectionMarkersControl
    {
        private PlaybackControl playbackControl;

        public SelectionMarkersControl()
        {
            InitializeComponent();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Found once the template is applied; the drag handlers use it without a null check,
            // so a drag needs a PlaybackControl ancestor.
            playbackControl = DataBindingHelper.FindParent<PlaybackControl>(this);
        }

        /// <summary>
        /// The control spans the timeline, so its width is the timeline width the markers are placed on.
        /// </summary>
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Other DataContext types are ignored here, while the drag handlers cast directly and
            // throw on them.
            if (DataContext is SelectionMarkersControlViewModel selectionMarkersControlViewModel)
            {
                selectionMarkersControlViewModel.TimelineWidth = ActualWidth;
            }
        }

        private void OnMarkInDragDelta(object sender, DragDeltaEventArgs e)
        {
            var selectionMarkersControlViewModel = (SelectionMarkersControlViewModel) DataContext;
            selectionMarkersControlViewModel.MoveMarkIn(e.HorizontalChange, playbackControl.GetCurrentPlayingRecordings());
        }

        private void OnMarkOutDragDelta(object sender, DragDeltaEventArgs e)
        {
            var selectionMarkersControlViewModel = (SelectionMarkersControlViewModel) DataContext;
            selectionMarkersControlViewModel.MoveMarkOut(e.HorizontalChange, playbackControl.GetCurrentPlayingRecordings());
        }

        private void OnDragCompleted(object sender, DragCompletedEventArgs e)
        {
            var selectionMarkersControlViewModel = (SelectionMarkersControlViewModel)DataContext;
            selectionMarkersControlViewModel.DragCompleted(sender, e);
        }
    }
}
