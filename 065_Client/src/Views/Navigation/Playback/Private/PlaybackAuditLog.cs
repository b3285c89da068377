namespace Client.Views.Navigation.Playback.Private
{
    using System;
    using System.Globalization;

    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Contracts;

    using Client.Common.AuditLogging;
    using Client.Common.Cameras.Data;

    using WindowsClientApi.Common.LogHandling.Dtos;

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

        /// <summary>
        /// Records the start of playback for one camera together with the recording position being
        /// viewed.
        /// </summary>
        public void AuditLogStart(CameraModel camera, DateTime position)
        {
            this.AuditLogPlayback(camera.ServerId, DetailedLogType.PlayingBackCamera, camera.Name, position);
        }

        public void AuditLogStop(CameraModel camera, DateTime position)
        {
            this.AuditLogPlayback(camera.ServerId, DetailedLogType.StopPlayingBackCamera, camera.Name, position);
        }

        #endregion Public methods

        #region Private methods

        private void AuditLogPlayback(ServerId serverId, DetailedLogType detailedLogType, string name, DateTime dateTime)
        {
            // The camera name is the logged identifier, so it must be non-empty.
            Asserter.Requires(!string.IsNullOrEmpty(name));

            // The first timestamp is when the event happened, while the position is stored as an
            // invariant-culture UTC string so it reads the same on every client.
            this.auditLogService.PostAuditLog(
                serverId,
                DateTime.UtcNow,
                default,
                detailedLogType,
                LogCategoryType.Camera,
                LogKey.IntParameter1, name,
                LogKey.IntParameter6, dateTime.ToUniversalTime().ToString(CultureInfo.InvariantCulture));
        }

        #endregion Private methods
    }
}
