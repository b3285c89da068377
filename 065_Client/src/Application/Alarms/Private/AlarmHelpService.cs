using System;
using Telvonex.Core.Contracts;
using WindowsClientApi.Common.AlarmHandling;

namespace Client.Application.Alarms.Private
{
    /// <summary>
    /// Maps alarm types to help topic keys, where an empty string means there is no topic.
    /// </summary>
    internal class AlarmHelpService : IAlarmHelpService
    {
        public string GetHelpTopic(AlarmType alarmType)
        {
            // The explicit mappings must stay above the Enum.IsDefined arm, which matches every
            // defined type and returns empty. A value outside the enum, such as a cast from an
            // unknown int, falls through to the assertion and throws.
            return alarmType switch
            {
                // There is no help topic for these alarm, therefore we return empty.
                AlarmType.ConnectionToPAC1SlaveFailed or
                AlarmType.ConnectionToPAC2SlaveFailed or
                AlarmType.PACDiagnosticAlarm or
                AlarmType.BackupRestoreFileCorrupt or
                AlarmType.EncryptionCertificateChanged => string.Empty,

                // The Windows Time service errors
                AlarmType.NTPServiceDisabled or
                AlarmType.NTPServiceStopped or
                AlarmType.NTPServiceNotRunning or
                AlarmType.NTPServiceFailure or
                AlarmType.NTPServiceTerminated => "windows-time-service-isnt-running",

                // Help topics for called certain alarms
                AlarmType.CertificatesNeedAttention => "certificates",
                AlarmType.MissingCACertificatePassphrase => "missing-ca-certificate-passphrase",

                // Alarm types that relates to a system backup (system cannot be restored guaranteed, you gets a (non-blocking) warning).
                AlarmType.SystemBackupIsLegacy or
                AlarmType.LegacyRecordingsBackup or
                AlarmType.SystemBackupUpgradeCouldFail or
                AlarmType.BackupFromRetentionExpired or
                AlarmType.EncryptionCertificateTemporarilyReplaced => "system-backup",

                // All other known alarm types have no help topic.
                _ when Enum.IsDefined(typeof(AlarmType), alarmType) => string.Empty,

                _ => throw Asserter.FailException($"Missing alarm to help topic mapping. Add a help topic for alarm {alarmType}")
            };
        }

        /// <summary>
        /// This returns true only for types mapped to a non-empty topic. Values outside the enum
        /// throw through GetHelpTopic instead of returning false.
        /// </summary>
        public bool HasHelpTopic(AlarmType alarmType)
        {
            return !string.IsNullOrEmpty(GetHelpTopic(alarmType));
        }
    }
}
