/*
 * View-model contract for the still image a tile shows: the Snapshot bitmap with its size and fill
 * mode. It also carries flags for scrubbing, whether a scrubbing frame exists, scrubbing access
 * denial, loading, and the tile's expanded, active, selected, playback and overlay state. The
 * poster frame can be refreshed asynchronously, updated from a given stream controller, or resized
 * to a natural video size.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Media.Imaging;
using Telvonex.MediaEngine.Streaming;
using Telvonex.MediaEngine.Streaming.Data;
using Telvonex.UI.Mvvm;
using Client.Common.Cameras.Data;

namespace Client.Common.UI.Controls.Streaming.CameraStream;

public interface ISnapshotViewModel : IViewModelBase, INotifyPropertyChanged
{
    CameraModel Camera { get; set; }
    Size SnapshotSize { get; }
    FillMode FillMode { get; set; }

    Guid TabId { get; set; }
    BitmapSource Snapshot { get; }

    void UpdatePosterFrameSize(Size naturalVideoSize);

    Task UpdatePosterFrameAsync();

    void UpdatePosterFrame(IStreamController streamController);
    IStreamController StreamController { get; set; }
    bool IsScrubbing { get; set; }
    bool? HasScrubbingFrame { get; set; }
    bool IsScrubbingAccessDenied { get; set; }
    bool IsLoadingSnapshot { get; set; }
    
    bool IsExpanded { get; set; }
    
    bool IsActive { get; set; }
    
    bool IsSelected { get; set; }

    bool IsPlaybackMode { get; set; }
    
    /// <summary>
    /// Controls if overlays should be showing on this view.
    /// </summary>
    bool ShowOverlays { get; set; }
}
