/*
 * Internal contract that opens and closes stream sessions for a registered video view. It raises
 * events for messages, stream open, stream close and buffering changes, and forwards volume, mute
 * and playback rate. OpenStreamAsync returns a success flag and, by default, resets the
 * reconnection handler.
 */
using System.Threading.Tasks;
using Telvonex.Core.Threading;
using Client.Views.Cameras;

namespace Client.Common.UI.Controls.Streaming.CameraStream.Private;

internal interface IStreamService
{
    event EventHandler<MessageEventArgs> MessageChanged;

    event EventHandler<EventArgs> StreamOpened;

    event EventHandler<EventArgs> StreamClosed;

    event EventHandler<EventArgs<bool>> BufferingChanged;

    bool IsPlaybackMode { get; set; }

    void Register(IVideoView video);

    void Unregister();

    Task<bool> OpenStreamAsync(StreamSession session, bool resetReconnectionHandler = true);

    void CloseStream();

    void SetVolume(double volume);

    void SetIsMuted(bool muted);

    void SetPlaybackRate(PlaybackRateEventArgs ratio);
}
