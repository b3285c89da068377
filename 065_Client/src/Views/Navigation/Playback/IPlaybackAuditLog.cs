/*
 * Declares audit logging of playback start and stop, each given a camera and a position in time.
 */
using Client.Common.Cameras.Data;

namespace Client.Views.Navigation.Playback
{
    public interface IPlaybackAuditLog
    {
        void AuditLogStart( CameraModel camera, System.DateTime position);

        void AuditLogStop( CameraModel camera, System.DateTime position );
    }
}
