/*
 * Extends a view frame with a settable smart search flag and a read-only tilt orientation.
 */
using Telvonex.MediaEngine.Dewarp.Data;
using Client.LiveView.Views.UI;



namespace Client.Recording.WorkspaceRecordings.Playback
{
    public interface IPlaybackViewFrameViewModel : IViewFrameViewModel
    {
        bool IsSmartSearchEnabled { get; set; }
        TiltOrientation TiltOrientation { get; }
    }
}
