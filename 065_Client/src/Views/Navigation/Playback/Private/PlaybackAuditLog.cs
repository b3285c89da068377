/*
 * Writes playback audit entries. Starting and stopping playback of a camera each post one
 * PlaybackAddAuditLogDto to the camera's server through IAuditLogService; the two differ only in
 * WasPlaybackStarted.
 */
namespace Client.Views.Navigation.Playback.Private
{
    using System;
    using System.Globalization;

    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Contracts;

    using Client.Common.AuditLogging;
    using Client.Common.Cameras.Data;

    using WindowsClientApi.Common.LogHandling.Dtos;
    using WindowsClientApi.Common.LogHandling.Dtos.ClientAuditLogDtos;

    public class PlaybackAuditLog : IPlaybackAuditLog
    {
        #region Private fields

        private readonly IAuditLogService auditLogService;

        #endregion Private fields

        #region Constructors

        public PlaybackAuditLog(IAuditLogService auditLogService)
        {
            this.auditLogService = auditLogService;
        }

        #endregion Constructors

        #region Public methods

        public void AuditLogStart(CameraModel camera, DateTime position)
        {
            this.AuditLogPlayback(camera.ServerId, camera.Id, true, position);
        }

        public void AuditLogStop(CameraModel camera, DateTime position)
        {
            this.AuditLogPlayback(camera.ServerId, camera.Id, false, position);
        }

        #endregion Public methods

        #region Private methods

        private void AuditLogPlayback(ServerId serverId, int? cameraId, bool wasPlaybackStarted, DateTime dateTime)
        {
            // The camera must have an id, because the audit entry identifies the camera by it;
            // this is checked before anything is posted.
            Asserter.Requires(cameraId.HasValue);

            // Posts a one-element array. Position is the playback position supplied by the caller,
            // not the time of logging.
            this.auditLogService.PostAuditLog(serverId, new AddAuditLogDto[]
            {
                new PlaybackAddAuditLogDto
                {
                    CameraId = cameraId,
                    Position = dateTime,
                    WasPlaybackStarted = wasPlaybackStarted
                }
            });
        }

        #endregion Private methods
    }
}
