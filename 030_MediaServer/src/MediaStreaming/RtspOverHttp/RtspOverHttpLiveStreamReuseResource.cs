/*
 * Creates the RTSP-over-HTTP resource around a new stream-reuse live player built from the given
 * session delegate.
 */
using Server.Streaming.MediaStreamingServer.LiveView;

namespace MediaServer.MediaStreaming.RtspOverHttp
{
  internal class RtspOverHttpLiveStreamReuseResource : RtspOverHttpResource
  {
    public RtspOverHttpLiveStreamReuseResource(ExecuteStreamingSessionAsync executeStreamingSession)
      : base(new LiveRtspOverHttpStreamReusePlayer(executeStreamingSession))
    {
    }
  }
}
