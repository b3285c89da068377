using Telvonex.Core.Threading;
using Telvonex.MediaEngine.Streaming;

using Client.Common.UI.Controls.Streaming;
using Client.Views.Cameras.Private.Modules;
using System;
using System.Threading.Tasks;

namespace Client.Views.Cameras
{
    /// <summary>
    /// Stream session for one video view; Register and Unregister bind and release the view.
    /// </summary>
    public interface IStreamService
    {
        /// <summary>
        /// Fires when the message reporter on the view wants to display a new message. 
        /// Nullable string.
        /// </summary>
        event EventHandler<MessageEventArgs> MessageChanged;

        /// <summary>
        /// Raised when the stream opens or closes.
        /// </summary>
        event EventHandler<EventArgs> StreamOpened;

        event EventHandler<EventArgs> StreamClosed;

        /// <summary>
        /// The argument is true while buffering.
        /// </summary>
        event EventHandler<EventArgs<bool>> BufferingChanged;

        /// <summary>
        /// Gets/sets whether this is in playback mode or not.
        /// </summary>
        bool IsPlaybackMode { get; set; }

        /// <summary>
        /// Binds the view; Unregister releases it.
        /// </summary>
        void Register(IVideoView video);

        void Unregister();

        /// <summary>
        /// Instructs this stream session to connect.
        /// </summary>
        Task<bool> OpenStreamAsync(StreamSession session, bool resetReconnectionHandler = true);

        /// <summary>
        /// Disconnects the client when we're about to leave. 
        /// </summary>
        void CloseStream();

        /// <summary>
        /// Audio volume, mute and playback rate of the open stream.
        /// </summary>
        void SetVolume(double volume);

        void SetIsMuted(bool muted);

        void SetPlaybackRate(PlaybackRateEventArgs ratio);
    }
}
