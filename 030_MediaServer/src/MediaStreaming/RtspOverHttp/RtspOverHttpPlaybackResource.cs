/*
 * An RTSP-over-HTTP resource for a stored recording. It builds a playback player from the
 * recording id, the audio access flag, and the recording service, recording repository, database
 * and time service resolved through the service locator.
 */
namespace MediaServer.MediaStreaming.RtspOverHttp
{
    using Telvonex.DependencyInjection;

    using global::Server.Common.TimeHandling;
    using global::Server.Common.Transactions;
    using global::Server.Video.Recording;

    internal class RtspOverHttpPlaybackResource : RtspOverHttpResource
    {
        public RtspOverHttpPlaybackResource(RecordingId recordingId, bool hasAudioAccess)
            : base(
                new PlaybackRtspOverHttpStreamPlayer(
                    ServiceResolver.Resolve<IRecordingService>(),
                    ServiceResolver.Resolve<IRecordingRepository>(),
                    ServiceResolver.Resolve<IDatabase>(),
                    ServiceResolver.Resolve<ITimeService>(),
                    recordingId,
                    hasAudioAccess))
        {
        }
    }
}
