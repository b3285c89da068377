/*
 * A live RTSP-over-HTTP resource that hands the base resource a live player built from the camera,
 * stream configuration and connection timeouts.
 */
namespace MediaServer.MediaStreaming.RtspOverHttp
{
    using System;

    using AcsCore.VapixMediaStreaming;

    internal class RtspOverHttpLiveStreamResource : RtspOverHttpResource
    {
        public RtspOverHttpLiveStreamResource(TelvonexCamera camera, VapixMediaStreamConfiguration mediaConfiguration, TimeSpan connectTimeout, TimeSpan keepConnectionTimeout)
            : base(new LiveRtspOverHttpStreamPlayer(camera, mediaConfiguration, connectTimeout, keepConnectionTimeout))
        {
        }
    }
}
