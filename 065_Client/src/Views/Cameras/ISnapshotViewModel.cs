using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using Telvonex.MediaEngine.Streaming;
using Telvonex.MediaEngine.Streaming.Data;
using Telvonex.UI.Mvvm;
using Client.Common.Cameras.Data;
using System;

namespace Client.Views.Cameras
{
    /// <summary>
    /// Poster frame view model for a camera.
    /// </summary>
    public interface ISnapshotViewModel : IViewModelBase
    {
        CameraModel Camera { get; set; }
        /// <summary>
        /// Size of the snapshot image; Snapshot holds the image.
        /// </summary>
        Size SnapshotSize { get; }
        FillMode FillMode { get; set; }
        Guid TabId { get; set; }
        BitmapSource Snapshot { get; }
        IStreamController StreamController { get; set; }
        /// <summary>
        /// Scrubbing and loading flags for the poster frame.
        /// </summary>
        bool IsScrubbing { get; set; }
        bool IsLoadingSnapshot { get; set; }

        /// <summary>
        /// Gets/sets if the view module is expanded or not.
        /// </summary>
        bool IsExpanded { get; set; }

        /// <summary>
        /// Gets/sets if the view module should be in active mode.
        /// </summary>
        bool IsActive { get; set; }

        /// <summary>
        /// Gets/sets if the view module is selected.
        /// </summary>
        bool IsSelected { get; set; }
 
        /// <summary>
        /// Get or set if in Playback mode. Just let you know if the poster frame is updated on camera switch
        /// </summary>
        bool IsPlaybackMode { get; set; }

        /// <summary>
        /// Sizes the poster frame to the natural video size.
        /// </summary>
        void UpdatePosterFrameSize(Size naturalVideoSize);

        /// <summary>
        /// Two ways to refresh the poster frame; the second takes its image from the given stream
        /// controller.
        /// </summary>
        Task UpdatePosterFrameAsync();
        void UpdatePosterFrame(IStreamController streamController);
    }

    
}
