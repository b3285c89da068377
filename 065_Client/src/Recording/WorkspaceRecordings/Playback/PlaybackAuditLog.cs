/*
 * Posts audit log entries for recorded-video playback through the injected audit log service. One
 * flag records whether a "shown" entry has been written. The first AuditLogStart posts that entry
 * and sets the flag. Later starts while the flag is set post a playback-changed entry instead.
 * AuditLogPlaybackStopped posts a "hidden" entry and clears the flag, so the next start counts as
 * shown again. Every logged time is converted to UTC and formatted with the invariant culture.
 */
using System;
using System.Globalization;
using Telvonex.ClientCommunication.Servers;
using Client.Common.AuditLogging;
using Client.Configuration.Cameras.ScheduledExport.Data;
using Client.Recording.WorkspaceRecordings.Playback.Private;
using Client.Recording.WorkspaceRecordings.Playback.Process;
using WindowsClientApi.Common.LogHandling.Dtos;

namespace Client.Recording.WorkspaceRecordings.Playback
{
    public class PlaybackAuditLog : IPlaybackAuditLog
    {
        private readonly IAuditLogService auditLogService;
        /// <summary>
        /// Set by the first AuditLogStart and cleared only by AuditLogPlaybackStopped.
        /// </summary>
        private bool hasAuditLoggedStart;

        public PlaybackAuditLog(IAuditLogService auditLogService)
        {
            this.auditLogService = auditLogService;
        }

        public void AuditLogStart(ScheduledRecording targetRecording, DateTime from, DateTime to)
        {
            // A start while playback is already shown is logged as a range change from `from` to
            // `to`, not as a second "shown" entry.
            if (hasAuditLoggedStart)
            {
                AuditLogPlaybackChanged(targetRecording.Recording.Camera.ServerId, targetRecording.Recording.Camera.Name, from, to);
                return;
            }

            hasAuditLoggedStart = true;
            // The shown entry records only `to`; `from` is not logged here.
            AuditLogPlayback(
                targetRecording.Recording.Camera.ServerId,
                LogType.RecordedVideoShown,
                targetRecording.Recording.Camera.Name,
                to);
        }


        public void AuditLogPlaybackStopped(RecordingViewModel currentRecording, RecordingViewModel lastPlayedRecording, DateTime currentPosition)
        {
            if (hasAuditLoggedStart)
            {
                // The flag is cleared before the null checks, so when both recordings are null
                // nothing is posted but the next start is still logged as shown.
                hasAuditLoggedStart = false;
                var dateTime = currentPosition;
                string name;
                ServerId serverId;
                if (currentRecording == null)
                {
                    if (lastPlayedRecording == null)
                    {
                        return;
                    }

                    // With no current recording, the last played recording's end time replaces the
                    // current position as the logged time.
                    dateTime = lastPlayedRecording.EndTime;
                    name = lastPlayedRecording.Camera.Name;
                    serverId = lastPlayedRecording.Camera.ServerId;
                }
                else
                {
                    name = currentRecording.Camera.Name;
                    serverId = currentRecording.Camera.ServerId;
                }

                AuditLogPlayback(serverId, LogType.RecordedVideoHidden, name, dateTime);
            }
        }

        public void AuditLogPlaybackChanged(
            ServerId serverId,
            string name,
            DateTime from,
            DateTime to)
        {
            // Changes of 300 ms or less in either direction are dropped. From 10:00:00.000 to
            // 10:00:00.250 gives 250 and posts nothing, while a jump back of 400 ms gives an
            // absolute value of 400 and is logged.
            if (Math.Abs(to.Subtract(from).TotalMilliseconds) > 300)
            {
                auditLogService.PostAuditLog(
                    serverId,
                    DateTime.UtcNow,
                    null,
                    LogType.PlaybackChanged,
                    LogKey.Name, name,
                    LogKey.From, from.ToUniversalTime().ToString(CultureInfo.InvariantCulture),
                    LogKey.To, to.ToUniversalTime().ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Shared by the shown and hidden entries, which differ only in log type.
        /// </summary>
        private void AuditLogPlayback(ServerId serverId, LogType logType, string name, DateTime dateTime)
        {
            auditLogService.PostAuditLog(
                serverId,
                DateTime.UtcNow,
                null,
                logType,
                LogKey.Name,
                name,
                LogKey.Time,
                dateTime.ToUniversalTime().ToString(CultureInfo.InvariantCulture));
        }
    }
}
