/*
 * Records the start and stop of camera playback as audit entries. Both public methods pass the
 * camera's server id, camera id, a started/stopped flag and the playback position to one private
 * helper, which posts a single playback entry to the audit log service for that camera's server.
 */
using System;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Client.Common.AuditLogging;
using WindowsClientApi.Common.LogHandling.Dtos.ClientAuditLogDtos;
using Client.Common.Cameras.Data;
using Client.Views.Tab.Playback.Private;

namespace Client.Views.Tab.Playback.Private
{
    public class PlaybackAuditLog : IPlaybackAuditLog
    {
        private readonly IAuditLogService auditLogService;

        public PlaybackAuditLog(IAuditLogService auditLogService)
        {
            this.auditLogService = auditLogService;
        }
        public void AuditLogStart(CameraModel camera, DateTime position)
        {
            AuditLogPlayback(camera.ServerId, camera.Id, true, position);

        }
        public void AuditLogStop(CameraModel camera, DateTime position)
        {
            AuditLogPlayback(camera.ServerId, camera.Id, false, position);
        }
        private void AuditLogPlayback(ServerId serverId, int? cameraId, bool wasPlaybackStarted, DateTime dateTime)
        {
            Asserter.Requires(cameraId.HasValue);

            // The service takes an array of entries, but here it always holds exactly one, sent to
            // the camera's own server.
            auditLogService.PostAuditLog(serverId, new AddAuditLogDto[]
            {
                new PlaybackAddAuditLogDto
                {
                    CameraId = cameraId,
                    Position = dateTime,
                    WasPlaybackStarted = wasPlaybackStarted
                }
            });
        }
    }
}
