namespace LogTranslation.Private
{
    using System.Collections.Generic;
    using System.Linq;

    using JetBrains.Annotations;

    using WindowsClientApi.Common.AlarmHandling;
    using WindowsClientApi.Common.LogHandling.Dtos;

    /// <summary>
    /// The description of each system alarm type, shared by the alarm list (AlarmTranslator) and the
    /// log list (LogTranslator). Manual, Standard, motion and object detection alarms carry their own
    /// text and get no entry.
    /// </summary>
    internal static class AlarmTypeDescriptionsFactory
    {
        public static IReadOnlyDictionary<AlarmType, LogValue> Create([NotNull] IEnumerable<ILogKeyTranslator> logKeyTranslators)
        {
            var streamingKeyTranslations = StreamingEventTranslationsFactory.CreateKeyTranslationsDictionary(logKeyTranslators.ToList());

            return new Dictionary<AlarmType, LogValue>
            {
                { AlarmType.CameraStatusDown, new LogValue(Properties.Resources.AlarmType_CameraStatusDown, LogKey.CameraName) },
                { AlarmType.DeviceStatusDown, new LogValue(Properties.Resources.AlarmType_DeviceStatusDown, LogKey.DeviceName) },
                { AlarmType.AuxDeviceStatusDown, new LogValue(Properties.Resources.AlarmType_DeviceStatusDown, LogKey.DeviceName) },
                { AlarmType.ServerStatusDown, new LogValue(Properties.Resources.AlarmType_ServerStatusDown, LogKey.ComputerName) },
                { AlarmType.DiskFull, new LogValue(Properties.Resources.AlarmType_DiskFull, LogKey.DiskPath) },
                { AlarmType.DiskAccessDenied, new LogValue(Properties.Resources.AlarmType_DiskAccessDenied, LogKey.DiskPath) },
                { AlarmType.FailoverDiskFull, new LogValue(Properties.Resources.AlarmType_FailoverDiskFull, LogKey.DiskPath) },
                { AlarmType.FailoverDiskAccessError, new LogValue(Properties.Resources.AlarmType_FailoverDiskAccessError, LogKey.DiskPath) },
                { AlarmType.MailNotSent, new LogValue(Properties.Resources.AlarmType_MailNotSent, LogKey.MailRecipient, LogKey.SmtpHost) },
                { AlarmType.RecordingError, new LogValue(Properties.Resources.Log_SystemEvent_RecordingError, LogKey.CameraName) },
                { AlarmType.RecordingAudioError, new LogValue(Properties.Resources.Log_SystemEvent_RecordingAudioError, LogKey.CameraName) },
                { AlarmType.RecordingExportFailed, new LogValue(Properties.Resources.AlarmType_RecordingExportFailed, LogKey.RecordingExportDirectory) },
                { AlarmType.RecordingExportDiskSpaceShortage, new LogValue(Properties.Resources.AlarmType_RecordingExportDiskSpaceShortage, LogKey.RecordingExportDirectory) },
                { AlarmType.DatabaseTransactions, new LogValue(Properties.Resources.AlarmType_DatabaseTransactions, LogKey.DatabaseTransactions) },
                { AlarmType.UnexpectedServerShutdown, new LogValue(Properties.Resources.AlarmType_UnexpectedServerShutdown) },
                { AlarmType.WindowsFirewallOn, new LogValue(Properties.Resources.AlarmType_WindowsFirewallOn) },
                { AlarmType.CameraTampering, new LogValue(Properties.Resources.AlarmType_CameraTampering, LogKey.CameraName) },
                { AlarmType.ActionFailingRule, new LogValue(Properties.Resources.Log_ActionNotStarted, LogKey.RuleAction, LogKey.RuleName) },
                { AlarmType.TriggerFailingRule, new LogValue(Properties.Resources.Log_TriggerNotStarted, LogKey.RuleEvent, LogKey.RuleName) },
                {
                    AlarmType.StreamingFailureDueToInternalServerError,
                    new LogValue(Properties.Resources.AlarmType_StreamingInputFilterChainFailure, LogKey.CameraId, LogKey.StreamingFilter) { KeyTranslations = streamingKeyTranslations }
                },
            };
        }
    }
}
