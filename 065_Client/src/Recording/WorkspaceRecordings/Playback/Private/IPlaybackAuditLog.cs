/*
 * Defines the audit-log calls for playback: one when playback of a scheduled recording starts over
 * a from-to range, one when it stops, and one when it changes to a named range on a server.
 */
using Telvonex.ClientCommunication.Servers;
using System;

using Client.Configuration.Cameras.ScheduledExport.Data;
using Client.Recording.WorkspaceRecordings.Playback.Process;

namespace Client.Recording.WorkspaceRecordings.Playback.Private
{
    /// <summary>
    /// Support for audit logging in the playback part of the recordings workspace.
    /// </summary>
    public interface IPlaybackAuditLog
    {
        void AuditLogStart(ScheduledRecording targetRecording, DateTime from, DateTime to);
        /// <summary>
        /// Takes both the current and the last played recording, plus the position reached when
        /// playback stopped.
        /// </summary>
        void AuditLogPlaybackStopped(
            RecordingViewModel currentRecording,
            RecordingViewModel lastPlayedRecording,
            DateTime currentPosition);

        void AuditLogPlaybackChanged(ServerId serverId, string name, DateTime @from, DateTime to);
    }
}
