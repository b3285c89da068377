/*
 * Declares start and stop audit entries for playback at a position; the camera may be null.
 */
using Client.Common.Cameras.Data;

namespace Client.Views.Tab.Playback;

public interface IPlaybackAuditLog
{
    void AuditLogStart(CameraModel? camera, DateTime position);

    void AuditLogStop(CameraModel? camera, DateTime position);
}
