/*
 * Contract for preparing streams. A live stream is prepared for a camera reference within a read
 * session, given a transport, audio access and a sequence of quality levels. Playback is prepared
 * for a recording id. GetTransports returns an array of Transport values.
 */
using System.Collections.Generic;
using Server.Streaming.MediaStreamingClient;
using Server.Common.DatabaseHandling;
using Server.Common.Transactions;
using Server.Video.CameraCore.Private.Adapters.Persistence;
using Server.Video.Recording;

namespace MediaServer.Services
{
    public interface IMediaServerService
    {
        PreparedStreamResult PrepareLiveStream
        (ILegacyReadSession session, ValueObjectReference<CameraVO> cameraVOReference, Transport transport,
            bool hasAudioAccess, IEnumerable<QualityLevel> qualityLevelPriorities);

        PreparedStreamResult PreparePlaybackStream(RecordingId recordingId, Transport transport, bool hasAudioAccess);

        Transport[] GetTransports();
    }
}
