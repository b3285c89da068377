/*
 * Turns stored workspace log records into the localized sentences shown to users, and labels each
 * record type as error or information. TranslateToString switches on the record's LogType, picks a
 * resource template, and fills its placeholders with values looked up in the record's key/value
 * pairs. The lookup goes through GetKeyValue, which returns the raw stored string, or through
 * GetKeyValueAsDateTime, which parses the string as UTC and shows it in local time. A key the
 * record lacks shows as "-", except that a missing FromTime or ToTime shows as unspecified start
 * or end text. System event and system alarm records store a numeric code, which
 * RetrieveEventTypeString and GetAlarmTypeResource turn into text, while
 * CategorizeAndTranslateToString works from the type alone and the only shared state is one
 * read-only placeholder string.
 */
namespace Client.Logs.WorkspaceLog.Private
{
    using System;
    using System.Globalization;
    using System.Linq;
    using Telvonex.Core.Logging;
    using Client.Logs;
    using Client.Logs.WorkspaceLog;
    using Client.Properties;
    using CA.Core.Properties;
    using WindowsClientApi.Common.LogHandling.Dtos;

    /// <summary>
    /// Every member is static and the only field is read-only, so the class needs no setup and its
    /// methods can be called in any order. Each translation is computed fresh from the record
    /// passed in, and nothing is kept between calls.
    /// </summary>
    internal static class LogTranslator
    {
        /// <summary>
        /// Placeholder returned by both key lookups when the record, its pair collection or the
        /// requested key is missing, so the template still gets a visible value in that slot
        /// instead of an empty one. It is plain text and not an integer, so the system event and
        /// system alarm branches, which parse a lookup result, treat it like any other non-numeric
        /// value.
        /// </summary>
        private static readonly string InvalidValueSymbol = "-";

        /// <summary>
        /// Maps one record to display text with a single switch on LogType, and each branch returns
        /// at once, so no two branches combine. Branches take three forms: a resource returned as
        /// stored, string.Format with CultureInfo.CurrentCulture over a template, or the FormatUI
        /// extension called on the resource string. Arguments are passed in template order, so
        /// reordering the arguments of a branch changes which value lands in {0}, {1} and so on,
        /// and the resource text must agree with that order. A type with no branch is logged as an
        /// error and shown as the unknown text.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Maintainability",
            "CA1505:AvoidUnmaintainableCode",
            Justification = "New logging mechanism are under investigation.")]
        internal static string TranslateToString(ILogModel log)
        {
            // The record must not be null: LogType is read here before any helper can apply its
            // own null check, so a null record throws a NullReferenceException instead of showing
            // the "-" placeholder. The helpers' null handling therefore only matters for a missing
            // pair collection.
            switch (log.LogType)
            {
                // Log on and log off have no placeholders, so the resource string is returned
                // directly without going through string.Format, and any braces in it are shown
                // exactly as written.
                case LogType.UserLoggedOn:
                    return Resources.Log_UserLoggedOn;
                case LogType.UserLoggedOff:
                    return Resources.Log_UserLoggedOff;
                case LogType.ScheduleCreated:
                    // The schedule create, edit and delete branches share one shape: the
                    // ScheduleName value is the single argument. A record that lacks that key
                    // still formats, with "-" shown where the schedule name would be.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_ScheduleCreated,
                                         GetKeyValue(log, LogKey.ScheduleName));
                case LogType.ScheduleEdited:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_ScheduleEdited,
                                         GetKeyValue(log, LogKey.ScheduleName));
                case LogType.ScheduleDeleted:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_ScheduleDeleted,
                                         GetKeyValue(log, LogKey.ScheduleName));
                case LogType.RuleCreated:
                    // Rule create, edit and delete read only the RuleName key. The same key also
                    // names the rule in the trigger and action failure branches further down, so
                    // one stored key serves several sentences.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_RuleCreated,
                                         GetKeyValue(log, LogKey.RuleName));
                case LogType.RuleEdited:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_RuleEdited,
                                         GetKeyValue(log, LogKey.RuleName));
                case LogType.RuleDeleted:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_RuleDeleted,
                                         GetKeyValue(log, LogKey.RuleName));
                case LogType.CameraAdd:
                    // Camera add, edit, remove, enable and disable each pass only the CameraName
                    // value, and the branch only chooses which resource text is used. The name is
                    // shown as it was recorded, since GetKeyValue hands back the pair's
                    // StringValue unchanged.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_CameraAdded,
                                         GetKeyValue(log, LogKey.CameraName));
                case LogType.CameraEdited:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_CameraEdited,
                                         GetKeyValue(log, LogKey.CameraName));
                case LogType.CameraRemove:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_CameraRemoved,
                                         GetKeyValue(log, LogKey.CameraName));
                case LogType.CameraEnabled:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_CameraEnabled,
                                         GetKeyValue(log, LogKey.CameraName));
                case LogType.CameraDisabled:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_CameraDisabled,
                                         GetKeyValue(log, LogKey.CameraName));
                case LogType.ViewAdd:
                    // The view branches pass the value stored under the View key, not a camera or
                    // rule name. Records of these four types need that key for the sentence to
                    // show a name instead of "-".
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_ViewCreated,
                                         GetKeyValue(log, LogKey.View));
                case LogType.ViewEdited:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_ViewEdited,
                                         GetKeyValue(log, LogKey.View));
                case LogType.ViewRemove:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_ViewDeleted,
                                         GetKeyValue(log, LogKey.View));
                case LogType.ViewMoved:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_ViewMoved,
                                         GetKeyValue(log, LogKey.View));
                case LogType.UserAccessRightsEdited:
                    // Access right changes fill their template from the UserRole key rather than
                    // from a user name key.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_UserAccessRightsEdited,
                                         GetKeyValue(log, LogKey.UserRole));
                case LogType.ImageSettingsEdited:
                    // Image settings changes use the CameraName key and one placeholder, like the
                    // camera branches above, but have their own resource text.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_ImageSettingsChanged,
                                         GetKeyValue(log, LogKey.CameraName));
                case LogType.IoPortAdded:
                    // IO port add, edit and remove pass the IoPortName value. The same key also
                    // fills the first placeholder of the IO trigger and IO reset branches further
                    // down.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_IOPortAdded,
                                         GetKeyValue(log, LogKey.IoPortName));
                case LogType.IoPortEdited:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_IOPortEdited,
                                         GetKeyValue(log, LogKey.IoPortName));
                case LogType.IoPortRemoved:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_IOPortRemoved,
                                         GetKeyValue(log, LogKey.IoPortName));
                case LogType.LiveStreamingStarted:
                    // Live streaming start and stop carry only the camera name. Unlike the
                    // external streaming and playback branches that follow, they pass no time
                    // value.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_LiveStreamingStarted,
                                         GetKeyValue(log, LogKey.CameraName));
                case LogType.LiveStreamingStopped:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_LiveStreamingStopped,
                                         GetKeyValue(log, LogKey.CameraName));
                case LogType.ExternalLiveStreamingStarted:
                    // The external live stream text takes two arguments in this order: the Time
                    // value formatted by GetKeyValueAsDateTime, then the camera name. The time
                    // appears as local time in the current culture. If Time is missing it shows
                    // "-", and if it is present but cannot be parsed, the raw stored string is
                    // shown.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_ExternalLiveStreamStarted,
                                         GetKeyValueAsDateTime(log, LogKey.Time),
                                         GetKeyValue(log, LogKey.CameraName));
                case LogType.Playback:
                    // Playback start, playback end and external playback use the same
                    // time-then-camera order as external live streaming, so their templates expect
                    // the date at {0} and the camera at {1}.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_PlaybackStarted,
                                         GetKeyValueAsDateTime(log, LogKey.Time),
                                         GetKeyValue(log, LogKey.CameraName));
                case LogType.PlaybackEnd:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_PlaybackStopped,
                                         GetKeyValueAsDateTime(log, LogKey.Time),
                                         GetKeyValue(log, LogKey.CameraName));
                case LogType.ExternalPlayback:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_ExternalPlaybackStarted,
                                         GetKeyValueAsDateTime(log, LogKey.Time),
                                         GetKeyValue(log, LogKey.CameraName));
                case LogType.PlaybackIntervalChange:
                    // An interval change fills three placeholders: the PlaybackFromKey time, the
                    // PlaybackToKey time and the camera name. Both times pass through
                    // GetKeyValueAsDateTime, and because these keys are neither FromTime nor
                    // ToTime, a missing one shows "-" rather than the unspecified start or end
                    // text.
                    return string.Format(
                        CultureInfo.CurrentCulture,
                        Resources.Log_PlaybackChanged,
                        GetKeyValueAsDateTime(log, LogKey.PlaybackFromKey),
                        GetKeyValueAsDateTime(log, LogKey.PlaybackToKey),
                        GetKeyValue(log, LogKey.CameraName));
                case LogType.StorageSettingsEdited:
                    // Storage and system settings edits read no keys, and the resource text is
                    // returned exactly as stored.
                    return Resources.Log_RecordingStorageSettingsEdited;
                case LogType.SystemSettingsEdited:
                    return Resources.Log_SystemSettingsEdited;
                case LogType.LicenseAdded:
                    // The three license branches pass the owner first and the license id second.
                    // They differ only in which template is used, so each of these record types
                    // needs the same two keys to show both values.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_LicenseAdded,
                                         GetKeyValue(log, LogKey.LicenseOwner),
                                         GetKeyValue(log, LogKey.LicenseId));
                case LogType.LicenseAddedGrace:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_LicenseAddedGrace,
                                         GetKeyValue(log, LogKey.LicenseOwner),
                                         GetKeyValue(log, LogKey.LicenseId));
                case LogType.LicenseGrace:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_LicenseGraceConversion,
                                         GetKeyValue(log, LogKey.LicenseOwner),
                                         GetKeyValue(log, LogKey.LicenseId));
                case LogType.UserAdded:
                    // Both user added and user removed read the NewUserName key, so a removal
                    // record must store the removed user's name under that key for the sentence to
                    // show it.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_UserAdded,
                                         GetKeyValue(log, LogKey.NewUserName));
                case LogType.UserRemoved:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_UserRemoved,
                                         GetKeyValue(log, LogKey.NewUserName));
                case LogType.RecordingSearchPerformed:
                    // A recording search passes FromTime and ToTime through GetKeyValueAsDateTime.
                    // When either key is absent from the record, the sentence shows the
                    // unspecified start or end resource in that slot, so an open-ended search gets
                    // readable wording instead of "-".
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_RecordingSearchPerformed,
                                         GetKeyValueAsDateTime(log, LogKey.FromTime),
                                         GetKeyValueAsDateTime(log, LogKey.ToTime));
                case LogType.SmartSearchPerformed:
                    // Smart search records only name the camera, and no time range is shown for
                    // them.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_SmartSearchPerformed,
                                         GetKeyValue(log, LogKey.CameraName));
                case LogType.LogSearchPerformed:
                    // Log search uses the same FromTime and ToTime keys, with the same unspecified
                    // start and end fallback as the recording search branch above.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_LogSearchPerformed,
                                         GetKeyValueAsDateTime(log, LogKey.FromTime),
                                         GetKeyValueAsDateTime(log, LogKey.ToTime));
                case LogType.SmtpMailSent:
                    // Mail sent and mail not sent pass the subject and then the recipients value
                    // as stored. The recipient string is not split or joined here.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_MailSent,
                                         GetKeyValue(log, LogKey.Subject),
                                         GetKeyValue(log, LogKey.Recipients));
                case LogType.SmtpMailRetry:
                    // The retry text adds a third placeholder from RetryCount. The count is passed
                    // as the stored string and is not parsed, so a missing count shows "-" and a
                    // non-numeric value is shown as it is.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_MailRetry,
                                         GetKeyValue(log, LogKey.Subject),
                                         GetKeyValue(log, LogKey.Recipients),
                                         GetKeyValue(log, LogKey.RetryCount));
                case LogType.SmtpMailNotSent:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_MailNotSent,
                                         GetKeyValue(log, LogKey.Subject),
                                         GetKeyValue(log, LogKey.Recipients));
                case LogType.ManualRecordingStarted:
                    // Manual recording start and stop name the camera only.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_ManualRecordingStarted,
                                         GetKeyValue(log, LogKey.CameraName));
                case LogType.ManualRecordingStopped:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_ManualRecordingStopped,
                                         GetKeyValue(log, LogKey.CameraName));
                case LogType.ContinuousRecordingEdited:
                    // The three recording settings edit branches each take the camera name and
                    // differ only in the resource chosen.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_ContinuousRecordingEdited,
                                         GetKeyValue(log, LogKey.CameraName));
                case LogType.MotionDetectionSettingsEdited:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_MotionDetectionEdited,
                                         GetKeyValue(log, LogKey.CameraName));
                case LogType.ManualRecordingSettingsEdited:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_ManualRecordingEdited,
                                         GetKeyValue(log, LogKey.CameraName));
                case LogType.IoTrigger:
                    // The IO trigger branches take the port name and a state value. The activated
                    // forms read ActiveState and the deactivated forms read InactiveState. The
                    // states are separate keys, so an activated record that holds only
                    // InactiveState shows "-" for the state.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_OutputActivated,
                                         GetKeyValue(log, LogKey.IoPortName),
                                         GetKeyValue(log, LogKey.ActiveState));
                case LogType.IoTriggendEnd:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_OutputInactivated,
                                         GetKeyValue(log, LogKey.IoPortName),
                                         GetKeyValue(log, LogKey.InactiveState));
                case LogType.IoTriggerOk:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_IOPortActive,
                                         GetKeyValue(log, LogKey.IoPortName),
                                         GetKeyValue(log, LogKey.ActiveState));
                case LogType.IoTriggerEndOk:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_IOPortInactive,
                                         GetKeyValue(log, LogKey.IoPortName),
                                         GetKeyValue(log, LogKey.InactiveState));
                case LogType.MotionTrigger:
                    // Motion trigger start and end name the camera only.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_MotionDetectionOn,
                                         GetKeyValue(log, LogKey.CameraName));
                case LogType.MotionTriggerEnd:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_MotionDetectionOff,
                                         GetKeyValue(log, LogKey.CameraName));
                case LogType.CameraStatusDown:
                    // Camera status down and up name the camera. CameraStatusDown is in the error
                    // list of CategorizeAndTranslateToString, while CameraStatusUp falls through
                    // to information.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_CameraStatusDown,
                                         GetKeyValue(log, LogKey.CameraName));
                case LogType.CameraStatusUp:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_CameraStatusUp,
                                         GetKeyValue(log, LogKey.CameraName));
                case LogType.RecordingStarted:
                    // Recording start and stop, like the motion settings change after them, name
                    // the camera only.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_RecordingStarted,
                                         GetKeyValue(log, LogKey.CameraName));
                case LogType.RecordingStopped:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_RecordingStopped,
                                         GetKeyValue(log, LogKey.CameraName));
                case LogType.CameraMotionSettingsChange:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_CameraMotionDetectionEdited,
                                         GetKeyValue(log, LogKey.CameraName));
                case LogType.FailedLogOn:
                    // The failed log on text reads no key, so the sentence names no user.
                    return Resources.Log_FailedLogOn;
                case LogType.TriggerFailAction:
                    // Trigger failures pass the LogRuleEventName value first and the rule name
                    // second. TriggerStopActionFail further down uses the same two keys in the
                    // same order.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_TriggerNotStarted,
                                         GetKeyValue(log, LogKey.LogRuleEventName),
                                         GetKeyValue(log, LogKey.RuleName));
                case LogType.ActionNotActivated:
                    // The action failure branches put the LogAction value first and the rule name
                    // second. ActionNotStarted, ActionNotStopped and ActionNotDeactivated repeat
                    // this order with their own templates.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_ActionNotActivated,
                                         GetKeyValue(log, LogKey.LogAction),
                                         GetKeyValue(log, LogKey.RuleName));
                case LogType.ActionNotStarted:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_ActionNotStarted,
                                         GetKeyValue(log, LogKey.LogAction),
                                         GetKeyValue(log, LogKey.RuleName));
                case LogType.TriggerScheduleFail:
                    // A rule stopped by a schedule failure names only the rule, read from the same
                    // RuleName key as the rule edit branches.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_RuleStoppedUnexpectedly,
                                         GetKeyValue(log, LogKey.RuleName));
                case LogType.ActionNotStopped:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_ActionNotStopped,
                                         GetKeyValue(log, LogKey.LogAction),
                                         GetKeyValue(log, LogKey.RuleName));
                case LogType.ActionNotDeactivated:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_ActionNotDeactivated,
                                         GetKeyValue(log, LogKey.LogAction),
                                         GetKeyValue(log, LogKey.RuleName));
                case LogType.TriggerStopActionFail:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_TriggerNotStopped,
                                         GetKeyValue(log, LogKey.LogRuleEventName),
                                         GetKeyValue(log, LogKey.RuleName));
                case LogType.RecordingFailCameraAccess:
                    // The three recording failure types each take only the camera name, and all
                    // three are in the error list of CategorizeAndTranslateToString.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_RecordingFailCameraAccess,
                                         GetKeyValue(log, LogKey.CameraName));
                case LogType.RecordingFailure:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_RecordingFailure,
                                         GetKeyValue(log, LogKey.CameraName));
                case LogType.RecordingAudioFailure:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_RecordingAudioFailure,
                                         GetKeyValue(log, LogKey.CameraName));
                case LogType.DiskError:
                    // Disk access denied and disk not found both show the Directory value.
                    // DiskFull and DiskDataIntruder below read the same key.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_DiskAccessDenied,
                                         GetKeyValue(log, LogKey.Directory));
                case LogType.DiskNotFoundError:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_DiskNotFound,
                                         GetKeyValue(log, LogKey.Directory));
                case LogType.ServerStarted:
                    // Server start and stop read ServerName. The motion windows branch that
                    // follows also fills its placeholder from ServerName.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_ServerStarted,
                                         GetKeyValue(log, LogKey.ServerName));
                case LogType.ServerStopped:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_ServerStopped,
                                         GetKeyValue(log, LogKey.ServerName));
                case LogType.MotionWindowsMissing:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_MotionWindowsNotFound,
                                         GetKeyValue(log, LogKey.ServerName));
                case LogType.LocalSecurityEnabled:
                    // Local security enable and disable return constant texts without formatting.
                    return Resources.Log_LocalSecurityEnabled;
                case LogType.LocalSecurityDisabled:
                    return Resources.Log_LocalSecurityDisabled;
                case LogType.DiskFull:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_DiskFull,
                                         GetKeyValue(log, LogKey.Directory));
                case LogType.MasterCredentialsEdited:
                    // These four settings and report texts are constants and are returned without
                    // formatting.
                    return Resources.Log_MasterCredentialsEdited;
                case LogType.SystemReportGenerated:
                    return Resources.Log_SystemReportGenerated;
                case LogType.ConfigurationSheetGenerated:
                    return Resources.Log_ConfigurationSheetGenerated;
                case LogType.SmtpServersEdited:
                    return Resources.Log_SmtpServersEdited;
                case LogType.PtzPresetAdded:
                    // PTZ preset add and remove pass the preset name first and the camera name
                    // second.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_PtzPresetAdded,
                                         GetKeyValue(log, LogKey.PresetName),
                                         GetKeyValue(log, LogKey.CameraName));
                case LogType.PtzPresetRemoved:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_PtzPresetRemoved,
                                         GetKeyValue(log, LogKey.PresetName),
                                         GetKeyValue(log, LogKey.CameraName));
                case LogType.SystemEvent:
                    {
                        // The event type is stored as a string under LogEventType and is read raw
                        // here. The parse below turns it into the code that
                        // RetrieveEventTypeString switches on.
                        var keyValue = GetKeyValue(log, LogKey.LogEventType);
                        // Text that is not an integer, including the "-" placeholder returned when
                        // the event-type key is absent, leaves the value at 0, which maps to the
                        // unknown-event text.
                        int enumInt;
                        int.TryParse(keyValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out enumInt);
                        // Passing true selects the "on" wording for a disk access event that names
                        // a directory, and other event codes ignore the flag. The resulting
                        // fragment then fills the single placeholder of the trigger-on template.
                        var logEventType = RetrieveEventTypeString(log, enumInt, true);
                        return string.Format(
                                             CultureInfo.CurrentCulture,
                                             Resources.Log_SystemEventTriggerOn,
                                             logEventType);
                    }

                case LogType.SystemEventClosed:
                    {
                        var keyValue = GetKeyValue(log, LogKey.LogEventType);
                        // Same parsing rule as the open event: a stored event type that is not an
                        // integer string gives the unknown-event text.
                        int enumInt;
                        int.TryParse(keyValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out enumInt);
                        // Passing false selects the "off" wording for directory-specific disk
                        // access events, and the outer template is the trigger-off variant.
                        var logEventType = RetrieveEventTypeString(log, enumInt, false);
                        return string.Format(
                                             CultureInfo.CurrentCulture,
                                             Resources.Log_SystemEventTriggerOff,
                                             logEventType);
                    }

                case LogType.LicenseMode:
                    // License mode and license mode option each show the stored value of their own
                    // key as the single placeholder.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_LicenseMode,
                                         GetKeyValue(log, LogKey.LicenseMode));
                case LogType.LicenseModeOption:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_LicensedModeOption,
                                         GetKeyValue(log, LogKey.LicenseModeOption));
                case LogType.IoTriggerReset:
                    // The IO reset branches follow the IO trigger pattern: the active form passes
                    // the port name and ActiveState, and the inactive form passes the port name
                    // and InactiveState.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_IOResetActive,
                                         GetKeyValue(log, LogKey.IoPortName),
                                         GetKeyValue(log, LogKey.ActiveState));
                case LogType.IoTriggerResetEnd:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_IOResetInactive,
                                         GetKeyValue(log, LogKey.IoPortName),
                                         GetKeyValue(log, LogKey.InactiveState));
                case LogType.AlarmAcknowledged:
                    // An alarm acknowledgement shows the AlarmDescription value as it was stored.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_AlarmAcknowledged,
                                         GetKeyValue(log, LogKey.AlarmDescription));
                case LogType.SystemAlarmAcknowledged:
                    // System alarm acknowledgement stores the alarm kind as a number in text form
                    // under SystemAlarmType. This case has no braces, so its locals share scope
                    // with the whole switch block, and their names appear in no other case.
                    var systemAlarmType = GetKeyValue(log, LogKey.SystemAlarmType);
                    int systemAlarmTypeEnumInt;
                    // The parse uses the invariant culture and integer style, which accepts
                    // leading or trailing white space and a sign but no group separators. A
                    // missing key yields "-", and that fails the parse.
                    if (int.TryParse(
                                     systemAlarmType,
                                     NumberStyles.Integer,
                                     CultureInfo.InvariantCulture,
                                     out systemAlarmTypeEnumInt))
                    {
                        // A parsed number is mapped to alarm text by GetAlarmTypeResource. A
                        // number that function has no case for gives the plain unknown text, which
                        // is still wrapped in the acknowledged template.
                        var systemAlarmTypeResource = GetAlarmTypeResource(log, systemAlarmTypeEnumInt);
                        return string.Format(
                                             CultureInfo.CurrentCulture,
                                             Resources.Log_SystemAlarmAcknowledged,
                                             systemAlarmTypeResource);
                    }

                    // Reached only when the stored alarm type is not an integer. The whole
                    // sentence is then the unknown text, with no acknowledged template around it,
                    // and unlike the default branch nothing is logged.
                    return Resources.Unknown;
                case LogType.BookmarkAdded:
                    // Bookmark add, edit and delete show the BookmarkDescription value.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_BookmarkAdded,
                                         GetKeyValue(log, LogKey.BookmarkDescription));
                case LogType.BookmarkEdited:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_BookmarkEdited,
                                         GetKeyValue(log, LogKey.BookmarkDescription));
                case LogType.BookmarkDeleted:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_BookmarkDeleted,
                                         GetKeyValue(log, LogKey.BookmarkDescription));
                case LogType.RuleNotExecutable:
                    // Rule not executable names the rule, and the type is in the error list of
                    // CategorizeAndTranslateToString.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_RuleNotExecutable,
                                         GetKeyValue(log, LogKey.RuleName));
                case LogType.RecordingExportStarted:
                    // Export start shows the value stored under ExportNameKey. The completed,
                    // failed and disk space branches read the same key.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_RecordingExportStarted,
                                         GetKeyValue(log, LogKey.ExportNameKey));
                case LogType.ExternalRecordingExport:
                    // An external export shows ExportFromTime and ExportToTime as local times,
                    // followed by the camera name. These keys are not FromTime or ToTime, so a
                    // missing one shows "-" rather than the unspecified start or end text.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_ExternalRecordingExport,
                                         GetKeyValueAsDateTime(log, LogKey.ExportFromTime),
                                         GetKeyValueAsDateTime(log, LogKey.ExportToTime),
                                         GetKeyValue(log, LogKey.CameraName));
                case LogType.RecordingExportCompleted:
                    // Export completed passes the destination first and the export name second.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_RecordingExportCompleted,
                                         GetKeyValue(log, LogKey.ExportDestinationKey),
                                         GetKeyValue(log, LogKey.ExportNameKey));
                case LogType.RecordingExportCompletedNoRecordings:
                    // These export and firmware status texts are constants returned as stored.
                    return Resources.Log_RecordingExportCompletedNoRecordings;
                case LogType.RecordingExportAlreadyStarted:
                    return Resources.Log_RecordingExportAlreadyStarted;
                case LogType.FirmwareDeleting:
                    return Resources.Log_FirmwareDeleting;
                case LogType.RecordingExportFailed:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_RecordingExportFailed,
                                         GetKeyValue(log, LogKey.ExportNameKey));
                case LogType.RecordingExportConfigurationEdited:
                    return Resources.Log_RecordingExportConfigurationEdited;
                case LogType.MyaxisCredentialsEdited:
                    return Resources.Log_MyTelvonexCredentialsEdited;
                case LogType.RecordingExportDiskSpaceShortage:
                    // The disk space shortage text names the export, and the type counts as an
                    // error in CategorizeAndTranslateToString.
                    return string.Format(
                                                                CultureInfo.CurrentCulture,
                                                                Resources.Log_RecordingExportDiskSpaceShortage,
                                                                GetKeyValue(log, LogKey.ExportNameKey));
                case LogType.DiskDataIntruder:
                    // Intruding disk data names the directory, read from the Directory key as in
                    // the disk branches above.
                    return string.Format(
                                                                CultureInfo.CurrentCulture,
                                                                Resources.Log_IntrudingDiskData,
                                                                GetKeyValue(log, LogKey.Directory));
                case LogType.DeletionLocked:
                    // Deletion lock and unlock pass the Model value first, then the
                    // PlaybackFromKey and PlaybackToKey times converted to local time. The
                    // template therefore expects the model at {0} and the range at {1} and {2}.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_DeletionLocked,
                                         GetKeyValue(log, LogKey.Model),
                                         GetKeyValueAsDateTime(log, LogKey.PlaybackFromKey),
                                         GetKeyValueAsDateTime(log, LogKey.PlaybackToKey));
                case LogType.DeletionUnLocked:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_DeletionUnlocked,
                                         GetKeyValue(log, LogKey.Model),
                                         GetKeyValueAsDateTime(log, LogKey.PlaybackFromKey),
                                         GetKeyValueAsDateTime(log, LogKey.PlaybackToKey));
                case LogType.LogExpireTime:
                    // The retention text shows the Number value as stored, and the string is not
                    // checked to be numeric.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_DaysToKeepLogsChanged,
                                         GetKeyValue(log, LogKey.Number));
                case LogType.AdvancedServiceSettingsChanged:
                    // The advanced service settings text shows the stored AdvancedServiceSettings
                    // value in one placeholder.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_AdvancedServiceSettingsChanged,
                                         GetKeyValue(log, LogKey.AdvancedServiceSettings));
                case LogType.DeviceAddressUpdated:
                    // Device address updated passes the vendor, the model and the new address, in
                    // that order.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_DeviceAddressUpdated,
                                         GetKeyValue(log, LogKey.VendorName),
                                         GetKeyValue(log, LogKey.Model),
                                         GetKeyValue(log, LogKey.CameraAddress));
                case LogType.FirmwareListUpdated:
                    // These three calls give string.Format a template and no arguments. The
                    // template is still parsed, so doubled braces in it collapse to single ones,
                    // and a template that held a numbered placeholder would throw a
                    // FormatException instead of returning text.
                    return string.Format(CultureInfo.CurrentCulture, Resources.Log_FirmwareListUpdated);
                case LogType.CancelingStartedTask:
                    return string.Format(CultureInfo.CurrentCulture, Resources.Log_CancelingStartedTask);
                case LogType.CancelingWaitingTask:
                    return string.Format(CultureInfo.CurrentCulture, Resources.Log_CancelingWaitingTask);
                case LogType.ExternalRecordingStarted:
                    // External recording start and stop name the camera only.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_ExternalRecordingStarted,
                                         GetKeyValue(log, LogKey.CameraName));
                case LogType.ExternalRecordingStopped:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_ExternalRecordingStopped,
                                         GetKeyValue(log, LogKey.CameraName));
                case LogType.UserDataEdited:
                    // User data edits show the EditedUserName value, which is a different key from
                    // the NewUserName key read by user add and remove.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_UserDataEdited,
                                         GetKeyValue(log, LogKey.EditedUserName));
                case LogType.ExternalRecordingEdited:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_ExternalRecordingEdited,
                                         GetKeyValue(log, LogKey.CameraName));
                case LogType.DeviceAdded:
                    // Device add, edit and remove pass the vendor name and then the model. Most
                    // device operation branches below use this same pair in this order.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_DeviceAdded,
                                         GetKeyValue(log, LogKey.VendorName),
                                         GetKeyValue(log, LogKey.Model));
                case LogType.DeviceEdited:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_DeviceEdited,
                                         GetKeyValue(log, LogKey.VendorName),
                                         GetKeyValue(log, LogKey.Model));
                case LogType.DeviceRemoved:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_DeviceRemoved,
                                         GetKeyValue(log, LogKey.VendorName),
                                         GetKeyValue(log, LogKey.Model));
                case LogType.TamperingTriggerStarted:
                    // Tampering start and end name the camera.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_TamperingDetectedOn,
                                         GetKeyValue(log, LogKey.CameraName));
                case LogType.TamperingTriggerEnded:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_TamperingDetectedOff,
                                         GetKeyValue(log, LogKey.CameraName));
                case LogType.CrossLineTriggerStarted:
                    // Cross line start and end name the camera.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_CrossLineDetectedOn,
                                         GetKeyValue(log, LogKey.CameraName));
                case LogType.CrossLineTriggerEnded:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_CrossLineDetectedOff,
                                         GetKeyValue(log, LogKey.CameraName));
                case LogType.PrirorioApiTriggerStarted:
                    // These device event start and end branches name the camera from the
                    // CameraName key.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_DeviceEventDetectedOn,
                                         GetKeyValue(log, LogKey.CameraName));
                case LogType.PrirorioApiTriggerEnded:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_DeviceEventDetectedOff,
                                         GetKeyValue(log, LogKey.CameraName));
                case LogType.RecordingsExported:
                    // Recordings exported put the camera name first, then the ExportFromTime and
                    // ExportToTime values in local time. The external export branch uses the
                    // reverse order, with the times first.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_RecordingsExported,
                                         GetKeyValue(log, LogKey.CameraName),
                                         GetKeyValueAsDateTime(log, LogKey.ExportFromTime),
                                         GetKeyValueAsDateTime(log, LogKey.ExportToTime));
                case LogType.Snapshot:
                    // A snapshot shows the camera name and then the Time value as local time.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_Snapshot,
                                         GetKeyValue(log, LogKey.CameraName),
                                         GetKeyValueAsDateTime(log, LogKey.Time));
                case LogType.JoystickManualOn:
                    // Joystick manual on and off pass the RuleName value and then the ManualButton
                    // value.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_ManualOn,
                                         GetKeyValue(log, LogKey.RuleName),
                                         GetKeyValue(log, LogKey.ManualButton));
                case LogType.JoystickManualOff:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_ManualOff,
                                         GetKeyValue(log, LogKey.RuleName),
                                         GetKeyValue(log, LogKey.ManualButton));
                case LogType.JoystickManualButtonClicked:
                    // A clicked button shows the ManualButton value and then the JoystickData
                    // value.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_ManualButtonClicked,
                                         GetKeyValue(log, LogKey.ManualButton),
                                         GetKeyValue(log, LogKey.JoystickData));
                case LogType.JoystickManualButtonClickedButtonNonexistent:
                    // A click on a button that does not exist shows only the JoystickButtonData
                    // value.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_ManualButtonClickedNonExistent,
                                         GetKeyValue(log, LogKey.JoystickButtonData));
                case LogType.JoystickManualButtonUpdated:
                    // An update of the button map names the joystick through JoystickName.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_ManualButtonsUpdatedInMap,
                                         GetKeyValue(log, LogKey.JoystickName));
                case LogType.RecordingDirectoryInaccessible:
                    // Recording directory inaccessible and accessible show the RecordingDirectory
                    // value. Only the inaccessible form is in the error list.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_RecordingDirectoryInAccessible,
                                         GetKeyValue(log, LogKey.RecordingDirectory));
                case LogType.RecordingDirectoryAccessible:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_RecordingDirectoryAccessible,
                                         GetKeyValue(log, LogKey.RecordingDirectory));
                case LogType.DeviceTagCreated:
                    // From here many branches call FormatUI on the resource string instead of
                    // string.Format. The key values are still passed in the template's placeholder
                    // order, and a missing key still arrives as "-".
                    return Resources.Log_DeviceTagCreated.FormatUI(GetKeyValue(log, LogKey.TagName));
                case LogType.DeviceTagAddedDevice:
                    // Adding a device to a tag passes the vendor, the model and then the tag name.
                    // Removing a device from a tag uses the same three keys in the same order.
                    return Resources.Log_DeviceTagAddedDevice.FormatUI(
                                                                       GetKeyValue(log, LogKey.VendorName),
                                                                       GetKeyValue(log, LogKey.Model),
                                                                       GetKeyValue(log, LogKey.TagName));
                case LogType.DeviceTagRemoved:
                    return Resources.Log_DeviceTagRemoved.FormatUI(GetKeyValue(log, LogKey.TagName));
                case LogType.DeviceTagRemovedDevice:
                    return Resources.Log_DeviceTagRemovedDevice.FormatUI(
                                                                         GetKeyValue(log, LogKey.VendorName),
                                                                         GetKeyValue(log, LogKey.Model),
                                                                         GetKeyValue(log, LogKey.TagName));
                case LogType.DeviceTagRenamed:
                    // Renaming a tag passes NewTagName first and TagName second, so the template
                    // receives the new name at {0} and the value stored under TagName at {1}.
                    return Resources.Log_DeviceTagRenamed.FormatUI(
                                                                   GetKeyValue(log, LogKey.NewTagName),
                                                                   GetKeyValue(log, LogKey.TagName));
                case LogType.HttpRequestFailed:
                    // A failed request shows the RequestUrl value and then the ErrorMessage value,
                    // while the succeeded form shows only the request address. Only the failed
                    // form is in the error list.
                    return Resources.Log_HttpRequestFailed.FormatUI(
                                                                    GetKeyValue(log, LogKey.RequestUrl),
                                                                    GetKeyValue(log, LogKey.ErrorMessage));
                case LogType.HttpRequestSucceeded:
                    return Resources.Log_HttpRequestSucceeded.FormatUI(GetKeyValue(log, LogKey.RequestUrl));
                case LogType.DatabaseTransactionsHigh:
                    // This log type uses an alarm resource string, and the DatabaseTransactions
                    // value fills its single placeholder.
                    return Resources.Alarm_DatabaseTransactionsHigh.FormatUI(
                                                                             GetKeyValue(
                                                                                         log,
                                                                                         LogKey
                                                                                             .DatabaseTransactions));
                case LogType.CameraReloaded:
                    // Camera reload and reload failure name the camera, and only the failure
                    // counts as an error.
                    return string.Format(
                                                             CultureInfo.CurrentCulture,
                                                             Resources.Log_CameraReloaded,
                                                             GetKeyValue(log, LogKey.CameraName));
                case LogType.CameraReloadFailed:
                    return string.Format(
                                                             CultureInfo.CurrentCulture,
                                                             Resources.Log_CameraReloadFailed,
                                                             GetKeyValue(log, LogKey.CameraName));
                case LogType.AutomaticRestorePointsRemoved:
                    // The restore point count texts fill their single placeholder from the
                    // LicenseId key.
                    return Resources.Log_AutomaticRestorePointsRemoved.FormatUI(GetKeyValue(log, LogKey.LicenseId));
                case LogType.NoAutomaticRestorePointsRemoved:
                    // The remaining restore point settings texts are constants.
                    return Resources.Log_NoAutomaticRestorePointsRemoved;
                case LogType.AutomaticRestorePointsEnabled:
                    return Resources.Log_AutomaticRestorePointsEnabled;
                case LogType.AutomaticRestorePointsDisabled:
                    return Resources.Log_AutomaticRestorePointsDisabled;
                case LogType.MaxNumberOfAutomaticRestorePointsChanged:
                    return Resources.Log_MaxNumberOfAutomaticRestorePointsChanged.FormatUI(
                                                                                           GetKeyValue(
                                                                                                       log,
                                                                                                       LogKey.LicenseId));
                case LogType.AuxDeviceStatusDown:
                    // Aux device status down and up name the device from CameraName. Device status
                    // below uses the vendor and model instead.
                    return string.Format(
                                                             CultureInfo.CurrentCulture,
                                                             Resources.Log_AuxDeviceStatusDown,
                                                             GetKeyValue(log, LogKey.CameraName));
                case LogType.AuxDeviceStatusUp:
                    return string.Format(
                                                             CultureInfo.CurrentCulture,
                                                             Resources.Log_AuxDeviceStatusUp,
                                                             GetKeyValue(log, LogKey.CameraName));
                case LogType.DeviceStatusDown:
                    // Device status down and up pass the vendor and then the model.
                    // DeviceStatusDown is not in the error list of CategorizeAndTranslateToString,
                    // so it is labeled as information, while AuxDeviceStatusDown is labeled as an
                    // error.
                    return string.Format(
                                                             CultureInfo.CurrentCulture,
                                                             Resources.Log_DeviceStatusDown,
                                                             GetKeyValue(log, LogKey.VendorName),
                                                             GetKeyValue(log, LogKey.Model));
                case LogType.DeviceStatusUp:
                    return string.Format(
                                                             CultureInfo.CurrentCulture,
                                                             Resources.Log_DeviceStatusUp,
                                                             GetKeyValue(log, LogKey.VendorName),
                                                             GetKeyValue(log, LogKey.Model));
                case LogType.DeviceReloadStartedWithoutDeviceReloading:
                    // The without-reloading type maps to the was-started text and
                    // DeviceReloadStarted maps to the started text. Both of them, like the failed
                    // and finished forms, pass the vendor and then the model.
                    return Resources.Log_DeviceReloadWasStarted.FormatUI(
                                                                         GetKeyValue(log, LogKey.VendorName),
                                                                         GetKeyValue(log, LogKey.Model));
                case LogType.DeviceReloadStarted:
                    return Resources.Log_DeviceReloadStarted.FormatUI(
                                                                      GetKeyValue(log, LogKey.VendorName),
                                                                      GetKeyValue(log, LogKey.Model));
                case LogType.DeviceReloadFailed:
                    return Resources.Log_DeviceReloadFailed.FormatUI(
                                                                     GetKeyValue(log, LogKey.VendorName),
                                                                     GetKeyValue(log, LogKey.Model));
                case LogType.DeviceReloadFinished:
                    return Resources.Log_DeviceReloadFinished.FormatUI(
                                                                       GetKeyValue(log, LogKey.VendorName),
                                                                       GetKeyValue(log, LogKey.Model));
                case LogType.DeviceMaintenanceModeStarted:
                    // Entering and leaving maintenance mode pass the vendor and then the model.
                    return Resources.Log_DeviceEnteringMaintenanceMode.FormatUI(
                                                                                GetKeyValue(log, LogKey.VendorName),
                                                                                GetKeyValue(log, LogKey.Model));
                case LogType.DeviceMaintenanceModeStopped:
                    return Resources.Log_DeviceExitingMaintenanceMode.FormatUI(
                                                                               GetKeyValue(log, LogKey.VendorName),
                                                                               GetKeyValue(log, LogKey.Model));
                case LogType.PrirorioApiSnapshot:
                    // This snapshot branch shows the camera name and then the Time value as local
                    // time, the same order as the plain snapshot branch.
                    return string.Format(
                                                             CultureInfo.CurrentCulture,
                                                             Resources.Log_SnapshotPrirorioApi,
                                                             GetKeyValue(log, LogKey.CameraName),
                                                             GetKeyValueAsDateTime(log, LogKey.Time));
                case LogType.PrirorioApiLiveStreamingStarted:
                    // This live streaming branch names the camera only.
                    return string.Format(
                                                             CultureInfo.CurrentCulture,
                                                             Resources.Log_LiveStreamingStartedPrirorioApi,
                                                             GetKeyValue(log, LogKey.CameraName));
                case LogType.PrirorioApiRecordingSearchPerformed:
                    // This recording search uses FromTime and ToTime, so a missing bound shows the
                    // unspecified start or end text, as in the plain search branch.
                    return string.Format(
                                                             CultureInfo.CurrentCulture,
                                                             Resources.Log_RecordingSearchPerformedPrirorioApi,
                                                             GetKeyValueAsDateTime(log, LogKey.FromTime),
                                                             GetKeyValueAsDateTime(log, LogKey.ToTime));
                case LogType.PrirorioApiPlaybackStarted:
                    // This playback start puts the time first and the camera second, matching the
                    // plain playback branch.
                    return string.Format(
                                                             CultureInfo.CurrentCulture,
                                                             Resources.Log_PlaybackStartedPrirorioApi,
                                                             GetKeyValueAsDateTime(log, LogKey.Time),
                                                             GetKeyValue(log, LogKey.CameraName));
                case LogType.AcapInstallationStarted:
                    // The installation branches pass the FileName value first, then the vendor and
                    // the model, and all five forms share this order. Only the error form is in
                    // the error list.
                    return Resources.Log_AcapInstallationWasStarted.FormatUI(
                                                                             GetKeyValue(log, LogKey.FileName),
                                                                             GetKeyValue(log, LogKey.VendorName),
                                                                             GetKeyValue(log, LogKey.Model));
                case LogType.AcapInstallationInitStarted:
                    return Resources.Log_AcapInstallationStarted.FormatUI(
                                                                          GetKeyValue(log, LogKey.FileName),
                                                                          GetKeyValue(log, LogKey.VendorName),
                                                                          GetKeyValue(log, LogKey.Model));
                case LogType.AcapInstallationFinished:
                    return Resources.Log_AcapInstallationFinished.FormatUI(
                                                                           GetKeyValue(log, LogKey.FileName),
                                                                           GetKeyValue(log, LogKey.VendorName),
                                                                           GetKeyValue(log, LogKey.Model));
                case LogType.AcapInstallationCanceled:
                    return Resources.Log_AcapInstallationCanceled.FormatUI(
                                                                           GetKeyValue(log, LogKey.FileName),
                                                                           GetKeyValue(log, LogKey.VendorName),
                                                                           GetKeyValue(log, LogKey.Model));
                case LogType.AcapInstallationError:
                    return Resources.Log_AcapInstallationError.FormatUI(
                                                                        GetKeyValue(log, LogKey.FileName),
                                                                        GetKeyValue(log, LogKey.VendorName),
                                                                        GetKeyValue(log, LogKey.Model));
                case LogType.DeviceUserSetStarted:
                    // Device user set start, operation start and success pass UserName first,
                    // while the failed and canceled forms below pass UserRole first. Records of
                    // those two types need UserRole for the first slot to show a value.
                    return Resources.Log_DeviceUserSetWasStarted.FormatUI(
                                                                          GetKeyValue(log, LogKey.UserName),
                                                                          GetKeyValue(log, LogKey.VendorName),
                                                                          GetKeyValue(log, LogKey.Model));
                case LogType.DeviceUserSetOperationStarted:
                    return Resources.Log_DeviceUserSetStarted.FormatUI(
                                                                       GetKeyValue(log, LogKey.UserName),
                                                                       GetKeyValue(log, LogKey.VendorName),
                                                                       GetKeyValue(log, LogKey.Model));
                case LogType.DeviceUserSetSuccess:
                    return Resources.Log_DeviceUserSetSuccess.FormatUI(
                                                                       GetKeyValue(log, LogKey.UserName),
                                                                       GetKeyValue(log, LogKey.VendorName),
                                                                       GetKeyValue(log, LogKey.Model));
                case LogType.DeviceUserSetFailed:
                    return Resources.Log_DeviceUserSetFailed.FormatUI(
                                                                      GetKeyValue(log, LogKey.UserRole),
                                                                      GetKeyValue(log, LogKey.VendorName),
                                                                      GetKeyValue(log, LogKey.Model));
                case LogType.DeviceUserSetCanceled:
                    return Resources.Log_DeviceAddChangeUserCanceled.FormatUI(
                                                                              GetKeyValue(log, LogKey.UserRole),
                                                                              GetKeyValue(log, LogKey.VendorName),
                                                                              GetKeyValue(log, LogKey.Model));
                case LogType.AssignIPOperationHasAssignedDhcp:
                    // In the assign IP results, the DHCP forms pass only the vendor and model, and
                    // the static address forms also pass NewIpAddress. The address is the last
                    // argument for the assigned event log text but the first for the assign
                    // message text, so each template must put the address at its own index.
                    return Resources.Log_AssignIPDhcpEventLog.FormatUI(
                                                                       GetKeyValue(log, LogKey.VendorName),
                                                                       GetKeyValue(log, LogKey.Model));
                case LogType.AssignIPOperationHasAssignedFixedIP:
                    return Resources.Log_AssignIPStaticEventLog.FormatUI(
                                                                         GetKeyValue(log, LogKey.VendorName),
                                                                         GetKeyValue(log, LogKey.Model),
                                                                         GetKeyValue(log, LogKey.NewIpAddress));
                case LogType.AssignIPOperationAssignDhcpMessage:
                    return Resources.Log_AssignIPDhcp.FormatUI(
                                                               GetKeyValue(log, LogKey.VendorName),
                                                               GetKeyValue(log, LogKey.Model));
                case LogType.AssignIPOperationAssignFixedIPMessage:
                    return Resources.Log_AssignIPStatic.FormatUI(
                                                                 GetKeyValue(log, LogKey.NewIpAddress),
                                                                 GetKeyValue(log, LogKey.VendorName),
                                                                 GetKeyValue(log, LogKey.Model));
                case LogType.AssignIPOperationSetIPAddressStartedMessage:
                    // The set address started text passes the address last, after the vendor and
                    // model. The DHCP started text passes only the vendor and model.
                    return
                        Resources.Log_AssignIPStaticStarted.FormatUI(
                                                                     GetKeyValue(log, LogKey.VendorName),
                                                                     GetKeyValue(log, LogKey.Model),
                                                                     GetKeyValue(log, LogKey.NewIpAddress));
                case LogType.AssignIPOperationSetDHCPStartedMessage:
                    return
                        Resources.Log_AssignIPDhcpStarted.FormatUI(
                                                                   GetKeyValue(log, LogKey.VendorName),
                                                                   GetKeyValue(log, LogKey.Model));
                case LogType.AssignIPOperationCanceled:
                    // Cancel and failure of the address operation pass the vendor and then the
                    // model, and only the failure is in the error list.
                    return Resources.Log_AssignIpCanceled.FormatUI(
                                                                   GetKeyValue(log, LogKey.VendorName),
                                                                   GetKeyValue(log, LogKey.Model));
                case LogType.AssignIPOperationFailed:
                    return Resources.Log_AssignIPFailed.FormatUI(
                                                                 GetKeyValue(log, LogKey.VendorName),
                                                                 GetKeyValue(log, LogKey.Model));
                case LogType.DeviceSettingsStartedReadingMessage:
                    // Reading and writing device configuration, and the result forms below, all
                    // pass the vendor and then the model. None of these configuration forms is in
                    // the error list.
                    return Resources.Log_RetrieveDeviceConfiguration.FormatUI(
                                                                              GetKeyValue(log, LogKey.VendorName),
                                                                              GetKeyValue(log, LogKey.Model));
                case LogType.DeviceSettingsStartedWritingMessage:
                    return Resources.Log_SetDeviceConfigurationWasStarted.FormatUI(
                                                                                   GetKeyValue(log, LogKey.VendorName),
                                                                                   GetKeyValue(log, LogKey.Model));
                case LogType.DeviceSettingsOperationStated:
                    return Resources.Log_SetDeviceConfigurationStarted.FormatUI(
                                                                                GetKeyValue(log, LogKey.VendorName),
                                                                                GetKeyValue(log, LogKey.Model));
                case LogType.DeviceSettingsOperationSuccess:
                    return Resources.Log_SetDeviceConfigurationSuccess.FormatUI(
                                                                                GetKeyValue(log, LogKey.VendorName),
                                                                                GetKeyValue(log, LogKey.Model));
                case LogType.DeviceSettingsOperationCanceled:
                    return Resources.Log_SetDeviceConfigurationCanceled.FormatUI(
                                                                                 GetKeyValue(log, LogKey.VendorName),
                                                                                 GetKeyValue(log, LogKey.Model));
                case LogType.DeviceSettingsOperationError:
                    return Resources.Log_SetDeviceConfigurationError.FormatUI(
                                                                              GetKeyValue(log, LogKey.VendorName),
                                                                              GetKeyValue(log, LogKey.Model));
                case LogType.LogTranslator_CreateRestorePointsWasStarted:
                    // The restore point creation branches pass the vendor and then the model, and
                    // only the error form is in the error list.
                    return
                        Resources.LogTranslator_CreateRestorePointsWasStarted.FormatUI(
                                                                                       GetKeyValue(log, LogKey.VendorName),
                                                                                       GetKeyValue(log, LogKey.Model));
                case LogType.CreateRestorePointStarted:
                    return Resources.Log_CreateRestorePointStarted.FormatUI(
                                                                            GetKeyValue(log, LogKey.VendorName),
                                                                            GetKeyValue(log, LogKey.Model));
                case LogType.LogTranslator_CreateRestorePointsFinished:
                    return
                        Resources.LogTranslator_CreateRestorePointsFinished.FormatUI(
                                                                                     GetKeyValue(log, LogKey.VendorName),
                                                                                     GetKeyValue(log, LogKey.Model));
                case LogType.LogTranslator_CreateRestorePointsCanceled:
                    return
                        Resources.LogTranslator_CreateRestorePointsCanceled.FormatUI(
                                                                                     GetKeyValue(log, LogKey.VendorName),
                                                                                     GetKeyValue(log, LogKey.Model));
                case LogType.LogTranslator_CreateRestorePointsError:
                    return Resources.LogTranslator_CreateRestorePointsError.FormatUI(
                                                                                     GetKeyValue(log, LogKey.VendorName),
                                                                                     GetKeyValue(log, LogKey.Model));
                case LogType.DownloadFirmwareStarted:
                    // These firmware texts are passed through FormatUI with no arguments.
                    return Resources.Log_DownloadFirmwareStarted.FormatUI();
                case LogType.DownloadFirmwareDone:
                    return Resources.Log_DownloadedFirmware.FormatUI();
                case LogType.FirmwareExporting:
                    return Resources.Log_FirmwareExporting.FormatUI();
                case LogType.FactoryResetStartedWithoutReloadingDevice:
                    // The factory reset forms pass the vendor and then the model, and only the
                    // failed form is in the error list.
                    return Resources.Log_FactoryResetWasStarted.FormatUI(
                                                                         GetKeyValue(log, LogKey.VendorName),
                                                                         GetKeyValue(log, LogKey.Model));
                case LogType.FactoryResetStarted:
                    return Resources.Log_FactoryResetStarted.FormatUI(
                                                                      GetKeyValue(log, LogKey.VendorName),
                                                                      GetKeyValue(log, LogKey.Model));
                case LogType.FactoryResetFinished:
                    return Resources.Log_FactoryResetFinished.FormatUI(
                                                                       GetKeyValue(log, LogKey.VendorName),
                                                                       GetKeyValue(log, LogKey.Model));
                case LogType.FactoryResetCanceled:
                    return Resources.Log_FactoryResetCanceled.FormatUI(
                                                                       GetKeyValue(log, LogKey.VendorName),
                                                                       GetKeyValue(log, LogKey.Model));
                case LogType.FactoryResetFailed:
                    return Resources.Log_FactoryResetFailed.FormatUI(
                                                                     GetKeyValue(log, LogKey.VendorName),
                                                                     GetKeyValue(log, LogKey.Model));
                case LogType.LogTranslator_NightlyRestorePointStarted:
                    // The nightly restore point forms pass the vendor and then the model, and only
                    // the error form is in the error list.
                    return
                        Resources.Log_NightlyRestorePointStarted.FormatUI(
                                                                                       GetKeyValue(log, LogKey.VendorName),
                                                                                       GetKeyValue(log, LogKey.Model));
                case LogType.LogTranslator_NightlyRestorePointFinished:
                    return
                        Resources.Log_NightlyRestorePointFinished.FormatUI(
                                                                                     GetKeyValue(log, LogKey.VendorName),
                                                                                     GetKeyValue(log, LogKey.Model));
                case LogType.LogTranslator_NightlyRestorePointNoChanges:
                    return
                        Resources.Log_NightlyRestorePointNoChanges.FormatUI(
                                                                                     GetKeyValue(log, LogKey.VendorName),
                                                                                     GetKeyValue(log, LogKey.Model));
                case LogType.LogTranslator_NightlyRestorePointsCanceled:
                    return
                        Resources.Log_NightlyRestorePointCanceled.FormatUI(
                                                                                     GetKeyValue(log, LogKey.VendorName),
                                                                                     GetKeyValue(log, LogKey.Model));
                case LogType.LogTranslator_NightlyRestorePointsError:
                    return Resources.Log_NightlyRestorePointsError.FormatUI(
                                                                                     GetKeyValue(log, LogKey.VendorName),
                                                                                     GetKeyValue(log, LogKey.Model));
                case LogType.DeviceUserRemovalStarted:
                    // Device user removal start, operation start and success pass
                    // LogOperationCount first, while failed and canceled pass UserRole first. The
                    // vendor and model follow in every form.
                    return Resources.Log_RemoveDeviceUserWasStarted.FormatUI(
                                                                             GetKeyValue(log, LogKey.LogOperationCount),
                                                                             GetKeyValue(log, LogKey.VendorName),
                                                                             GetKeyValue(log, LogKey.Model));
                case LogType.DeviceUserRemovalOperationStarted:
                    return Resources.Log_RemoveDeviceUserStarted.FormatUI(
                                                                          GetKeyValue(log, LogKey.LogOperationCount),
                                                                          GetKeyValue(log, LogKey.VendorName),
                                                                          GetKeyValue(log, LogKey.Model));
                case LogType.DeviceUserRemovalSuccess:
                    return Resources.Log_RemoveDeviceUserSuccess.FormatUI(
                                                                          GetKeyValue(log, LogKey.LogOperationCount),
                                                                          GetKeyValue(log, LogKey.VendorName),
                                                                          GetKeyValue(log, LogKey.Model));
                case LogType.DeviceUserRemovalFailed:
                    return Resources.Log_RemoveDeviceUserFailed.FormatUI(
                                                                         GetKeyValue(log, LogKey.UserRole),
                                                                         GetKeyValue(log, LogKey.VendorName),
                                                                         GetKeyValue(log, LogKey.Model));
                case LogType.DeviceUserRemovalCanceled:
                    return Resources.Log_RemoveDeviceUserCanceled.FormatUI(
                                                                           GetKeyValue(log, LogKey.UserRole),
                                                                           GetKeyValue(log, LogKey.VendorName),
                                                                           GetKeyValue(log, LogKey.Model));
                case LogType.ReplaceDeviceIsStarted:
                    // The replace device forms pass four values: the current vendor and model,
                    // then NewVendorName and NewDeviceModel. Only the error form is in the error
                    // list.
                    return Resources.Log_ReplaceDeviceWasStarted.FormatUI(
                                                                          GetKeyValue(log, LogKey.VendorName),
                                                                          GetKeyValue(log, LogKey.Model),
                                                                          GetKeyValue(log, LogKey.NewVendorName),
                                                                          GetKeyValue(log, LogKey.NewDeviceModel));
                case LogType.ReplaceDeviceOperationStarted:
                    return Resources.Log_ReplaceDeviceStarted.FormatUI(
                                                                       GetKeyValue(log, LogKey.VendorName),
                                                                       GetKeyValue(log, LogKey.Model),
                                                                       GetKeyValue(log, LogKey.NewVendorName),
                                                                       GetKeyValue(log, LogKey.NewDeviceModel));
                case LogType.ReplaceDeviceSuccess:
                    return Resources.Log_ReplaceDeviceFinished.FormatUI(
                                                                        GetKeyValue(log, LogKey.VendorName),
                                                                        GetKeyValue(log, LogKey.Model),
                                                                        GetKeyValue(log, LogKey.NewVendorName),
                                                                        GetKeyValue(log, LogKey.NewDeviceModel));
                case LogType.ReplaceDeviceCanceled:
                    return Resources.Log_ReplaceDeviceCanceled.FormatUI(
                                                                        GetKeyValue(log, LogKey.VendorName),
                                                                        GetKeyValue(log, LogKey.Model),
                                                                        GetKeyValue(log, LogKey.NewVendorName),
                                                                        GetKeyValue(log, LogKey.NewDeviceModel));
                case LogType.ReplaceDeviceError:
                    return Resources.Log_ReplaceDeviceError.FormatUI(
                                                                     GetKeyValue(log, LogKey.VendorName),
                                                                     GetKeyValue(log, LogKey.Model),
                                                                     GetKeyValue(log, LogKey.NewVendorName),
                                                                     GetKeyValue(log, LogKey.NewDeviceModel));
                case LogType.RestartDeviceStarted:
                    // The restart forms pass the vendor and then the model, and only the error
                    // form counts as an error.
                    return Resources.Log_RestartDevice.FormatUI(
                                                                GetKeyValue(log, LogKey.VendorName),
                                                                GetKeyValue(log, LogKey.Model));
                case LogType.RestartDeviceOperationStarted:
                    return Resources.Log_RestartDeviceStarted.FormatUI(
                                                                       GetKeyValue(log, LogKey.VendorName),
                                                                       GetKeyValue(log, LogKey.Model));
                case LogType.RestartDeviceSuccess:
                    return Resources.Log_RestartDeviceFinished.FormatUI(
                                                                        GetKeyValue(log, LogKey.VendorName),
                                                                        GetKeyValue(log, LogKey.Model));
                case LogType.RestartDeviceCanceled:
                    return Resources.Log_RestartDeviceCanceled.FormatUI(
                                                                        GetKeyValue(log, LogKey.VendorName),
                                                                        GetKeyValue(log, LogKey.Model));
                case LogType.RestartDeviceError:
                    return Resources.Log_RestartDeviceError.FormatUI(
                                                                     GetKeyValue(log, LogKey.VendorName),
                                                                     GetKeyValue(log, LogKey.Model));
                case LogType.RestoreDevicesStartedWithoutReloadingDevice:
                    // The restore devices forms pass the vendor and then the model, and the error
                    // form is in the error list.
                    return Resources.Log_RestoreDevicesWasStarted.FormatUI(
                                                                           GetKeyValue(log, LogKey.VendorName),
                                                                           GetKeyValue(log, LogKey.Model));
                case LogType.RestoreDevicesStarted:
                    return Resources.Log_RestoreDevicesStarted.FormatUI(
                                                                        GetKeyValue(log, LogKey.VendorName),
                                                                        GetKeyValue(log, LogKey.Model));
                case LogType.RestoreDevicesFinished:
                    return Resources.Log_RestoreDevicesFinished.FormatUI(
                                                                         GetKeyValue(log, LogKey.VendorName),
                                                                         GetKeyValue(log, LogKey.Model));
                case LogType.RestoreDevicesCanceled:
                    return Resources.Log_RestoreDevicesCanceled.FormatUI(
                                                                         GetKeyValue(log, LogKey.VendorName),
                                                                         GetKeyValue(log, LogKey.Model));
                case LogType.RestoreDevicesError:
                    return Resources.Log_RestoreDevicesError.FormatUI(
                                                                      GetKeyValue(log, LogKey.VendorName),
                                                                      GetKeyValue(log, LogKey.Model));
                case LogType.SystemTimeOperationHasAssignedNtp:
                    // The date and time operation forms pass the vendor and then the model, and
                    // only the failed form is in the error list.
                    return Resources.Log_SetDateTime.FormatUI(
                                                              GetKeyValue(log, LogKey.VendorName),
                                                              GetKeyValue(log, LogKey.Model));
                case LogType.SetDateTimeStarted:
                    return Resources.Log_SetDateTimeStartedEventLog.FormatUI(
                                                                             GetKeyValue(log, LogKey.VendorName),
                                                                             GetKeyValue(log, LogKey.Model));
                case LogType.SystemTimeOperationHasAssignedMessage:
                    return Resources.Log_SetDateTimeEventLog.FormatUI(
                                                                      GetKeyValue(log, LogKey.VendorName),
                                                                      GetKeyValue(log, LogKey.Model));
                case LogType.SetDateTimeCanceled:
                    return Resources.Log_SetDateTimeCanceled.FormatUI(
                                                                      GetKeyValue(log, LogKey.VendorName),
                                                                      GetKeyValue(log, LogKey.Model));
                case LogType.SetDateTimeFailed:
                    return Resources.Log_SetDateTimeFailed.FormatUI(
                                                                    GetKeyValue(log, LogKey.VendorName),
                                                                    GetKeyValue(log, LogKey.Model));
                case LogType.DeviceUserWorkerSetPasswordStarted:
                    // Set password start and operation start pass UserName first, while success,
                    // failure and cancel pass UserRole first. The vendor and model follow, and
                    // only the failed form is in the error list.
                    return Resources.Log_DeviceUserSetPasswordWasStarted.FormatUI(
                                                                                  GetKeyValue(log, LogKey.UserName),
                                                                                  GetKeyValue(log, LogKey.VendorName),
                                                                                  GetKeyValue(log, LogKey.Model));
                case LogType.DeviceUserSetPasswordOperationStarted:
                    return Resources.Log_DeviceUserSetPasswordStarted.FormatUI(
                                                                               GetKeyValue(log, LogKey.UserName),
                                                                               GetKeyValue(log, LogKey.VendorName),
                                                                               GetKeyValue(log, LogKey.Model));
                case LogType.DeviceUserSetPasswordSuccess:
                    return Resources.Log_DeviceUserSetPasswordSuccess.FormatUI(
                                                                               GetKeyValue(log, LogKey.UserRole),
                                                                               GetKeyValue(log, LogKey.VendorName),
                                                                               GetKeyValue(log, LogKey.Model));
                case LogType.DeviceUserSetPasswordFailed:
                    return Resources.Log_DeviceUserSetPasswordFailed.FormatUI(
                                                                              GetKeyValue(log, LogKey.UserRole),
                                                                              GetKeyValue(log, LogKey.VendorName),
                                                                              GetKeyValue(log, LogKey.Model));
                case LogType.DeviceUserSetPasswordCanceled:
                    return Resources.Log_DeviceUserSetPasswordCanceled.FormatUI(
                                                                                GetKeyValue(log, LogKey.UserRole),
                                                                                GetKeyValue(log, LogKey.VendorName),
                                                                                GetKeyValue(log, LogKey.Model));
                case LogType.SetPasswordOperationHasAssignedMessage:
                    // The device password forms pass the vendor and then the model, and only the
                    // failed form is in the error list.
                    return Resources.Log_DeviceSettingPassword.FormatUI(
                                                                        GetKeyValue(log, LogKey.VendorName),
                                                                        GetKeyValue(log, LogKey.Model));
                case LogType.SetPasswordOperationStarted:
                    return Resources.Log_SetDevicePasswordStarted.FormatUI(
                                                                           GetKeyValue(log, LogKey.VendorName),
                                                                           GetKeyValue(log, LogKey.Model));
                case LogType.SetPasswordOperationSuccess:
                    return Resources.Log_SetDevicePasswordSuccess.FormatUI(
                                                                           GetKeyValue(log, LogKey.VendorName),
                                                                           GetKeyValue(log, LogKey.Model));
                case LogType.SetPasswordOperationFailed:
                    return Resources.Log_SetDevicePasswordFailed.FormatUI(
                                                                          GetKeyValue(log, LogKey.VendorName),
                                                                          GetKeyValue(log, LogKey.Model));
                case LogType.UpgradeDeviceStarted:
                    // The firmware upgrade forms pass the vendor, the model and FirmwareFilePath,
                    // in that order. Only the failed form is in the error list.
                    return Resources.Device_UpgradeStarted.FormatUI(
                                                                    GetKeyValue(log, LogKey.VendorName),
                                                                    GetKeyValue(log, LogKey.Model),
                                                                    GetKeyValue(log, LogKey.FirmwareFilePath));
                case LogType.DeviceUpgradePort80Started:
                    return Resources.Log_DeviceUpgradeStartedEventLog.FormatUI(
                                                                               GetKeyValue(log, LogKey.VendorName),
                                                                               GetKeyValue(log, LogKey.Model),
                                                                               GetKeyValue(log, LogKey.FirmwareFilePath));
                case LogType.DeviceUpgradeSuccess:
                    return Resources.Log_DeviceUpgraded.FormatUI(
                                                                 GetKeyValue(log, LogKey.VendorName),
                                                                 GetKeyValue(log, LogKey.Model),
                                                                 GetKeyValue(log, LogKey.FirmwareFilePath));
                case LogType.DeviceUpgradeFailed:
                    return Resources.Log_DeviceUpgradeFailed.FormatUI(
                                                                      GetKeyValue(log, LogKey.VendorName),
                                                                      GetKeyValue(log, LogKey.Model),
                                                                      GetKeyValue(log, LogKey.FirmwareFilePath));
                case LogType.DeviceUpgradeCanceled:
                    return Resources.Log_DeviceUpgradeCanceled.FormatUI(
                                                                        GetKeyValue(log, LogKey.VendorName),
                                                                        GetKeyValue(log, LogKey.Model),
                                                                        GetKeyValue(log, LogKey.FirmwareFilePath));
                case LogType.SetAutomaticFirmwareUpgradesEnabled:
                    // These upgrade setting types return constant texts as stored. The later
                    // OnlineModeEnabled, ExecutionOrderParallell and CancelOnError types map to
                    // the same resources but pass them through string.Format with no arguments, so
                    // braces in those texts are processed there and left as written here.
                    return Resources.Log_UpgradeFirmwareSettingsAutomaticEnabled;
                case LogType.SetAutomaticFirmwareUpgradesDisabled:
                    return Resources.Log_UpgradeFirmwareSettingsAutomaticDisabled;
                case LogType.SetOnlineModeEnabled:
                    return Resources.Log_UpgradeFirmwareSettingsOnlineModeEnabled;
                case LogType.SetOnlineModeDisabled:
                    return Resources.Log_UpgradeFirmwareSettingsOnlineModeDisabled;
                case LogType.SetExecutionOrderParallel:
                    return Resources.Log_UpgradeFirmwareSettingsExecutionOrderParallell;
                case LogType.SetExecutionOrderSequence:
                    return Resources.Log_UpgradeFirmwareSettingsExecutionOrderSequence;
                case LogType.SetCancelUpgradesOnErrorEnabled:
                    return Resources.Log_UpgradeFirmwareSettingsCancelOnErrorEnabled;
                case LogType.SetCancelUpgradesOnErrorDisabled:
                    return Resources.Log_UpgradeFirmwareSettingsCancelOnErrorDisabled;
                case LogType.CollectDataWasStarted:
                    // The data collection forms pass the vendor and then the model, and only the
                    // error form is in the error list.
                    return Resources.Log_CollectDataWasStarted.FormatUI(
                                                                        GetKeyValue(log, LogKey.VendorName),
                                                                        GetKeyValue(log, LogKey.Model));
                case LogType.CollectDataStarted:
                    return Resources.Log_CollectDataStarted.FormatUI(
                                                                     GetKeyValue(log, LogKey.VendorName),
                                                                     GetKeyValue(log, LogKey.Model));
                case LogType.CollectDataFinished:
                    return Resources.Log_CollectDataFinished.FormatUI(
                                                                      GetKeyValue(log, LogKey.VendorName),
                                                                      GetKeyValue(log, LogKey.Model));
                case LogType.CollectDataCanceled:
                    return Resources.Log_CollectDataCanceled.FormatUI(
                                                                      GetKeyValue(log, LogKey.VendorName),
                                                                      GetKeyValue(log, LogKey.Model));
                case LogType.CollectDataError:
                    return Resources.Log_CollectDataError.FormatUI(
                                                                   GetKeyValue(log, LogKey.VendorName),
                                                                   GetKeyValue(log, LogKey.Model));
                case LogType.ActionLockDoor:
                    // Door actions and door triggers show the DoorName value.
                    return Resources.Log_ActionLockDoor.FormatUI(GetKeyValue(log, LogKey.DoorName));
                case LogType.ActionUnlockDoor:
                    return Resources.Log_ActionUnlockDoor.FormatUI(GetKeyValue(log, LogKey.DoorName));
                case LogType.ActionAccessDoor:
                    return Resources.Log_ActionAccessDoor.FormatUI(GetKeyValue(log, LogKey.DoorName));
                case LogType.DoorTriggerStarted:
                    return Resources.Log_DoorEventDetectedOn.FormatUI(GetKeyValue(log, LogKey.DoorName));
                case LogType.DoorTriggerEnded:
                    return Resources.Log_DoorEventDetectedOff.FormatUI(GetKeyValue(log, LogKey.DoorName));
                case LogType.AccessPointInTriggerStarted:
                    // Entry and exit access point triggers read separate keys, AccessPointInName
                    // and AccessPointOutName, so each type needs its own key to show a name.
                    return Resources.Log_AccessPointInEventDetectedOn.FormatUI(GetKeyValue(log, LogKey.AccessPointInName));
                case LogType.AccessPointInTriggerEnded:
                    return Resources.Log_AccessPointInEventDetectedOff.FormatUI(GetKeyValue(log, LogKey.AccessPointInName));
                case LogType.AccessPointOutTriggerStarted:
                    return Resources.Log_AccessPointOutEventDetectedOn.FormatUI(GetKeyValue(log, LogKey.AccessPointOutName));
                case LogType.AccessPointOutTriggerEnded:
                    return Resources.Log_AccessPointOutEventDetectedOff.FormatUI(GetKeyValue(log, LogKey.AccessPointOutName));
                case LogType.MediaProfilesEdited:
                    // Media profile edits give constant text.
                    return Resources.Log_MediaProfilesEdited;
                case LogType.SpeakOperationStarted:
                    // The speak and call branches name the camera.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_SpeakStarted,
                                         GetKeyValue(log, LogKey.CameraName));
                case LogType.SpeakOperationStopped:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_SpeakStopped,
                                         GetKeyValue(log, LogKey.CameraName));
                case LogType.CallAnswer:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_CallAnswer,
                                         GetKeyValue(log, LogKey.CameraName));
                case LogType.CallDecline:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_CallDecline,
                                         GetKeyValue(log, LogKey.CameraName));
                case LogType.CallEnd:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_CallEnd,
                                         GetKeyValue(log, LogKey.CameraName));
                case LogType.DeviceUserOperationStarted:
                    // Constant text passed through string.Format with no arguments.
                    return string.Format(CultureInfo.CurrentCulture, Resources.Log_DeviceUserOperationStarted);
                case LogType.DeviceAddressChanged:
                    // An address change passes the NewIpAddress value first and the Model value
                    // second.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.DiscoveredDeviceAddressChanged,
                                         GetKeyValue(log, LogKey.NewIpAddress),
                                         GetKeyValue(log, LogKey.Model));
                case LogType.RestartStarted:
                    // Restart started shows only the Model value, without a vendor name.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_DeviceRestartStarted,
                                         GetKeyValue(log, LogKey.Model));
                case LogType.FirmwareImporting:
                    // The importing and downloading firmware texts are passed through FormatUI
                    // with no arguments.
                    return Resources.Log_FirmwareImporting.FormatUI();
                case LogType.FirmwareDownloading:
                    return Resources.Log_FirmwareDownloading.FormatUI();
                case LogType.LiveViewSettingsEdited:
                    return Resources.Log_LiveViewSettingsEdited;
                // Both server add types share one branch and one template that names the server
                // from ServerName. The remove pair below works the same way.
                case LogType.FlcAddServer:
                case LogType.FccAddServer:
                    return string.Format(
                                                                                  CultureInfo.CurrentCulture,
                                                                                  Resources.Log_ServerAdded,
                                                                                  GetKeyValue(log, LogKey.ServerName));
                case LogType.FlcRemoveServer:
                case LogType.FccRemoveServer:
                    return string.Format(
                                                                                  CultureInfo.CurrentCulture,
                                                                                  Resources.Log_ServerRemoved,
                                                                                  GetKeyValue(log, LogKey.ServerName));
                // FailoverConnected renders the lost-connection text and FailoverDisconnected
                // renders the established-connection text. CategorizeAndTranslateToString matches
                // this by listing FailoverConnected as an error.
                case LogType.FailoverConnected:
                    return string.Format(
                                                                                  CultureInfo.CurrentCulture,
                                                                                  Resources.Log_LostConnectionToServer,
                                                                                  GetKeyValue(log, LogKey.ServerName));
                case LogType.FailoverDisconnected:
                    return string.Format(
                                                                                  CultureInfo.CurrentCulture,
                                                                                  Resources.Log_EstablishedConnectionToServer,
                                                                                  GetKeyValue(log, LogKey.ServerName));
                case LogType.CheckForFirmwareUpdatesIntervalChangedToNever:
                    // The check interval and upgrade setting texts that follow go through
                    // string.Format with no arguments, so doubled braces in them collapse, and a
                    // numbered placeholder in one would throw.
                    return string.Format(
                                                                                  CultureInfo.CurrentCulture,
                                                                                  Resources.Log_FirmwareUpdatesCheckIntervalChangedToNever);
                case LogType.CheckForFirmwareUpdatesIntervalChangedToEveryStartup:
                    return string.Format(
                                                                                  CultureInfo.CurrentCulture,
                                                                                  Resources.Log_FirmwareUpdatesCheckIntervalChangedToEveryStartup);
                case LogType.OnlineModeEnabled:
                    return string.Format(
                                                                                  CultureInfo.CurrentCulture,
                                                                                  Resources.Log_UpgradeFirmwareSettingsOnlineModeEnabled);
                case LogType.OnlineModeDisabled:
                    return string.Format(
                                                                                  CultureInfo.CurrentCulture,
                                                                                  Resources.Log_UpgradeFirmwareSettingsOnlineModeDisabled);
                case LogType.ExecutionOrderParallell:
                    return string.Format(
                                                                                  CultureInfo.CurrentCulture,
                                                                                  Resources.Log_UpgradeFirmwareSettingsExecutionOrderParallell);
                case LogType.ExecutionOrderSequence:
                    return string.Format(
                                                                                  CultureInfo.CurrentCulture,
                                                                                  Resources.Log_UpgradeFirmwareSettingsExecutionOrderSequence);
                case LogType.CancelOnErrorEnabled:
                    return string.Format(
                                                                                  CultureInfo.CurrentCulture,
                                                                                  Resources.Log_UpgradeFirmwareSettingsCancelOnErrorEnabled);
                case LogType.CancelOnErrorDisabled:
                    return string.Format(
                                                                                  CultureInfo.CurrentCulture,
                                                                                  Resources.Log_UpgradeFirmwareSettingsCancelOnErrorDisabled);
                case LogType.SoftwareUpgradeCheckIntervalNever:
                    // The software upgrade check texts use the same argument-free formatting.
                    return string.Format(
                                                                                  CultureInfo.CurrentCulture,
                                                                                  Resources.Log_SoftwareUpgradeCheckIntervalChangedToNever);
                case LogType.SoftwareUpgradeCheckIntervalConnect:
                    return string.Format(
                                                                                  CultureInfo.CurrentCulture,
                                                                                  Resources.Log_SoftwareUpgradeCheckIntervalChangedToEveryStartup);
                case LogType.PerformSoftwareUpgradeCheck:
                    return string.Format(
                                                                                  CultureInfo.CurrentCulture,
                                                                                  Resources.Log_SoftwareUpgradeCheckPerformed);
                case LogType.InstallationVerifierExecutionStarted:
                    // The installation verifier states are constant texts. Even the failed state
                    // is not in the error list, so it is labeled as information.
                    return Resources.Log_InstallationVerifierStarted;
                case LogType.InstallationVerifierExecutionCancelled:
                    return Resources.Log_InstallationVerifierCancelled;
                case LogType.InstallationVerifierExecutionFailed:
                    return Resources.Log_InstallationVerifierFailed;
                case LogType.InstallationVerifierExecutionFinished:
                    return Resources.Log_InstallationVerifierFinished;
                case LogType.PtzCommandIssued:
                    {
                        // The PTZ text's single placeholder is filled from the CameraName key, and
                        // the braces give this local its own scope.
                        var ptzCommand = GetKeyValue(log, LogKey.CameraName);
                        return string.Format(
                                             CultureInfo.CurrentCulture,
                                             Resources.Log_PtzCommandPerformed,
                                             ptzCommand);
                    }

                // Both tunnel types fill three placeholders from LicenseId, VendorName and Model,
                // in that order.
                case LogType.OpenVpnTunnelInstalled:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_MotionDetectionInstalled,
                                         GetKeyValue(log, LogKey.LicenseId),
                                         GetKeyValue(log, LogKey.VendorName),
                                         GetKeyValue(log, LogKey.Model));
                case LogType.OpenVpnTunnelWasInstalled:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_MotionDetectionWasInstalled,
                                         GetKeyValue(log, LogKey.LicenseId),
                                         GetKeyValue(log, LogKey.VendorName),
                                         GetKeyValue(log, LogKey.Model));
                case LogType.HttpsTriggerStarted:
                    // HTTPS trigger start and end name the camera.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_HttpsTriggerOn,
                                         GetKeyValue(log, LogKey.CameraName));
                case LogType.HttpsTriggerEnded:
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_HttpsTriggerOff,
                                         GetKeyValue(log, LogKey.CameraName));
                case LogType.DeleteCertificatesCommandWasStarted:
                    // The certificate deletion forms pass the vendor and then the model. None of
                    // them, not even the failed one, is in the error list of
                    // CategorizeAndTranslateToString.
                    return Resources.Log_DeleteCertificatesWasStarted.FormatUI(
                                                                               GetKeyValue(log, LogKey.VendorName),
                                                                               GetKeyValue(log, LogKey.Model));
                case LogType.DeleteCertificatesOperationStarted:
                    return Resources.Log_DeleteCertificatesStarted.FormatUI(
                                                                            GetKeyValue(log, LogKey.VendorName),
                                                                            GetKeyValue(log, LogKey.Model));
                case LogType.DeleteCertificatesSuccessful:
                    return Resources.Log_DeleteCertificatesSuccessful.FormatUI(
                                                                               GetKeyValue(log, LogKey.VendorName),
                                                                               GetKeyValue(log, LogKey.Model));
                case LogType.DeleteCertificatesCanceled:
                    return Resources.Log_DeleteCertificatesCanceled.FormatUI(
                                                                             GetKeyValue(log, LogKey.VendorName),
                                                                             GetKeyValue(log, LogKey.Model));
                case LogType.DeleteCertificatesFailed:
                    return Resources.Log_DeleteCertificatesFailed.FormatUI(
                                                                           GetKeyValue(log, LogKey.VendorName),
                                                                           GetKeyValue(log, LogKey.Model));
                case LogType.InstallCertificatesOperationStarted:
                    // The certificate installation forms pass the vendor and then the model. The
                    // operation started type maps to the started text and the command type maps to
                    // the was-started text.
                    return Resources.Log_InstallCertificatesStarted.FormatUI(
                                                                             GetKeyValue(log, LogKey.VendorName),
                                                                             GetKeyValue(log, LogKey.Model));
                case LogType.InstallCertificatesCommandWasStarted:
                    return Resources.Log_InstallCertificatesWasStarted.FormatUI(
                                                                                GetKeyValue(log, LogKey.VendorName),
                                                                                GetKeyValue(log, LogKey.Model));
                case LogType.InstallCertificatesSuccessful:
                    return Resources.Log_InstallCertificatesSuccessful.FormatUI(
                                                                                GetKeyValue(log, LogKey.VendorName),
                                                                                GetKeyValue(log, LogKey.Model));
                case LogType.InstallCertificatesCanceled:
                    return Resources.Log_InstallCertificatesCanceled.FormatUI(
                                                                              GetKeyValue(log, LogKey.VendorName),
                                                                              GetKeyValue(log, LogKey.Model));
                case LogType.InstallCertificatesFailed:
                    return Resources.Log_InstallCertificatesFailed.FormatUI(
                                                                            GetKeyValue(log, LogKey.VendorName),
                                                                            GetKeyValue(log, LogKey.Model));
                case LogType.EnableDot1XOperationStarted:
                    // The Dot1X enable forms pass the vendor and then the model, and none of them
                    // is in the error list.
                    return Resources.Log_EnableDot1XStarted.FormatUI(
                                                                     GetKeyValue(log, LogKey.VendorName),
                                                                     GetKeyValue(log, LogKey.Model));
                case LogType.EnableDot1XCommandWasStarted:
                    return Resources.Log_EnableDot1XWasStarted.FormatUI(
                                                                        GetKeyValue(log, LogKey.VendorName),
                                                                        GetKeyValue(log, LogKey.Model));
                case LogType.EnableDot1XSuccessful:
                    return Resources.Log_EnableDot1XSuccessful.FormatUI(
                                                                        GetKeyValue(log, LogKey.VendorName),
                                                                        GetKeyValue(log, LogKey.Model));
                case LogType.EnableDot1XCanceled:
                    return Resources.Log_EnableDot1XCanceled.FormatUI(
                                                                      GetKeyValue(log, LogKey.VendorName),
                                                                      GetKeyValue(log, LogKey.Model));
                case LogType.EnableDot1XFailed:
                    return Resources.Log_EnableDot1XFailed.FormatUI(
                                                                    GetKeyValue(log, LogKey.VendorName),
                                                                    GetKeyValue(log, LogKey.Model));
                case LogType.DisableDot1XOperationStarted:
                    // The Dot1X disable forms pass the vendor and then the model, and none of them
                    // is in the error list.
                    return Resources.Log_DisableDot1XStarted.FormatUI(
                                                                      GetKeyValue(log, LogKey.VendorName),
                                                                      GetKeyValue(log, LogKey.Model));
                case LogType.DisableDot1XCommandWasStarted:
                    return Resources.Log_DisableDot1XWasStarted.FormatUI(
                                                                         GetKeyValue(log, LogKey.VendorName),
                                                                         GetKeyValue(log, LogKey.Model));
                case LogType.DisableDot1XSuccessful:
                    return Resources.Log_DisableDot1XSuccessful.FormatUI(
                                                                         GetKeyValue(log, LogKey.VendorName),
                                                                         GetKeyValue(log, LogKey.Model));
                case LogType.DisableDot1XCanceled:
                    return Resources.Log_DisableDot1XCanceled.FormatUI(
                                                                       GetKeyValue(log, LogKey.VendorName),
                                                                       GetKeyValue(log, LogKey.Model));
                case LogType.DisableDot1XFailed:
                    return Resources.Log_DisableDot1XFailed.FormatUI(
                                                                     GetKeyValue(log, LogKey.VendorName),
                                                                     GetKeyValue(log, LogKey.Model));
                case LogType.HttpsEnableOperationWasStarted:
                    // The HTTPS enable forms, including lost connection, pass the vendor and then
                    // the model.
                    return Resources.Log_HttpsEnableWasStarted.FormatUI(
                                                                        GetKeyValue(log, LogKey.VendorName),
                                                                        GetKeyValue(log, LogKey.Model));
                case LogType.HttpsEnableOperationStarted:
                    return Resources.Log_HttpsEnableStarted.FormatUI(
                                                                     GetKeyValue(log, LogKey.VendorName),
                                                                     GetKeyValue(log, LogKey.Model));
                case LogType.HttpsEnableSuccessful:
                    return Resources.Log_HttpsEnableSuccessful.FormatUI(
                                                                        GetKeyValue(log, LogKey.VendorName),
                                                                        GetKeyValue(log, LogKey.Model));
                case LogType.HttpsEnableCanceled:
                    return Resources.Log_HttpsEnableCanceled.FormatUI(
                                                                      GetKeyValue(log, LogKey.VendorName),
                                                                      GetKeyValue(log, LogKey.Model));
                case LogType.HttpsEnableFailed:
                    return Resources.Log_HttpsEnableFailed.FormatUI(
                                                                    GetKeyValue(log, LogKey.VendorName),
                                                                    GetKeyValue(log, LogKey.Model));
                case LogType.HttpsLostConnection:
                    return Resources.Log_HttpsLostConnection.FormatUI(
                                                                      GetKeyValue(log, LogKey.VendorName),
                                                                      GetKeyValue(log, LogKey.Model));
                case LogType.HttpsDisableOperationWasStarted:
                    // The HTTPS disable forms pass the vendor and then the model.
                    return Resources.Log_HttpsDisableWasStarted.FormatUI(
                                                                         GetKeyValue(log, LogKey.VendorName),
                                                                         GetKeyValue(log, LogKey.Model));
                case LogType.HttpsDisableOperationStarted:
                    return Resources.Log_HttpsDisableStarted.FormatUI(
                                                                      GetKeyValue(log, LogKey.VendorName),
                                                                      GetKeyValue(log, LogKey.Model));
                case LogType.HttpsDisableSuccessful:
                    return Resources.Log_HttpsDisableSuccessful.FormatUI(
                                                                         GetKeyValue(log, LogKey.VendorName),
                                                                         GetKeyValue(log, LogKey.Model));
                case LogType.HttpsDisableCanceled:
                    return Resources.Log_HttpsDisableCanceled.FormatUI(
                                                                       GetKeyValue(log, LogKey.VendorName),
                                                                       GetKeyValue(log, LogKey.Model));
                case LogType.HttpsDisableFailed:
                    return Resources.Log_HttpsDisableFailed.FormatUI(
                                                                     GetKeyValue(log, LogKey.VendorName),
                                                                     GetKeyValue(log, LogKey.Model));
                case LogType.RenewCertificatesSuccesful:
                    // The certificate renewal results pass the vendor and then the model, and none
                    // of them is in the error list.
                    return Resources.Log_RenewCertificatesSuccesful.FormatUI(
                                                                             GetKeyValue(log, LogKey.VendorName),
                                                                             GetKeyValue(log, LogKey.Model));
                case LogType.RenewCertificatesCommunicationError:
                    return Resources.Log_RenewCertificatesCommunicationError.FormatUI(
                                                                                      GetKeyValue(log, LogKey.VendorName),
                                                                                      GetKeyValue(log, LogKey.Model));
                case LogType.RenewCertificatesFailed:
                    return Resources.Log_RenewCertificatesFailed.FormatUI(
                                                                          GetKeyValue(log, LogKey.VendorName),
                                                                          GetKeyValue(log, LogKey.Model));
                case LogType.CASettingsWasUpdated:
                    // The settings update pairs each name the camera through CameraName, and the
                    // was-updated and updated forms use different templates.
                    return Resources.Log_CASettingsWasUpdated.FormatUI(GetKeyValue(log, LogKey.CameraName));
                case LogType.CASettingsUpdated:
                    return Resources.Log_CASettingsUpdated.FormatUI(GetKeyValue(log, LogKey.CameraName));
                case LogType.Dot1XSettingsWasUpdated:
                    return Resources.Log_Dot1XSettingsWasUpdated.FormatUI(GetKeyValue(log, LogKey.CameraName));
                case LogType.Dot1XSettingsUpdated:
                    return Resources.Log_Dot1XSettingsUpdated.FormatUI(GetKeyValue(log, LogKey.CameraName));
                case LogType.HttpsSettingsWasUpdated:
                    return Resources.Log_HttpsSettingsWasUpdated.FormatUI(GetKeyValue(log, LogKey.CameraName));
                case LogType.HttpsSettingsUpdated:
                    return Resources.Log_HttpsSettingsUpdated.FormatUI(GetKeyValue(log, LogKey.CameraName));
                case LogType.CertificateSettingsWasUpdated:
                    return Resources.Log_CertificateSettingsWasUpdated.FormatUI(GetKeyValue(log, LogKey.CameraName));
                case LogType.CertificateSettingsUpdated:
                    return Resources.Log_CertificateSettingsUpdated.FormatUI(GetKeyValue(log, LogKey.CameraName));
                case LogType.CertificateWasSaved:
                    // The certificate save texts are constants.
                    return Resources.Log_CertificateWasSaved;
                case LogType.CertificateWasSavedWithKey:
                    return Resources.Log_CertificateWasSavedWithKey;
                case LogType.RemoteAccessEnabled:
                    // The remote access texts are constants returned as stored, with no key
                    // values.
                    return Resources.Log_RemoteAccessEnabled;
                case LogType.RemoteAccessDisabled:
                    return Resources.Log_RemoteAccessDisabled;
                case LogType.EnableRemoteAccess:
                    return Resources.Log_EnablingRemoteAccess;
                case LogType.DisableRemoteAccess:
                    return Resources.Log_DisablingRemoteAccess;
                case LogType.RemoteAccessConnectionStarted:
                    return Resources.Log_RemoteAccessConnectionStarted;
                case LogType.RemoteAccessEnabledEvent:
                    return Resources.Log_RemoteAccessEnabledEvent;
                case LogType.RemoteAccessDisabledEvent:
                    return Resources.Log_RemoteAccessDisabledEvent;
                case LogType.RemoteAccessEnabledFailed:
                    return Resources.Log_RemoteAccessEnabledFailed;
                case LogType.RemoteAccessDisablingFailed:
                    return Resources.Log_RemoteAccessDisablingFailed;
                case LogType.RemoteAccessRelayConnection:
                    return Resources.Log_RemoteAccessRelayConnection;
                case LogType.RemoteAccessPeerToPeerConnection:
                    return Resources.Log_RemoteAccessPeerToPeerConnection;
                case LogType.RemoteAccessRelayConnectionReuse:
                    return Resources.Log_RemoteAccessRelayConnectionReuse;
                case LogType.RemoteAccessPeerToPeerConnectionReuse:
                    return Resources.Log_RemoteAccessPeerToPeerConnectionReuse;
                case LogType.HealthMonitoringEnabled:
                    // The health monitoring texts are passed through string.Format with no
                    // arguments.
                    return string.Format(CultureInfo.CurrentCulture, Resources.Log_HealthMonitoringEnabled);
                case LogType.HealthMonitoringDisabled:
                    return string.Format(CultureInfo.CurrentCulture, Resources.Log_HealthMonitoringDisabled);
                case LogType.SentToExternalDecoder:
                    // The external decoder text passes the camera name and then the ClientComputer
                    // value.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_SentToExternalDecoder,
                                         GetKeyValue(log, LogKey.CameraName),
                                         GetKeyValue(log, LogKey.ClientComputer));
                case LogType.SystemDescriptionExported:
                    // The system description export shows the Time value in local time first, then
                    // the CameraName value.
                    return string.Format(
                                         CultureInfo.CurrentCulture,
                                         Resources.Log_SystemDescriptionExported,
                                         GetKeyValueAsDateTime(log, LogKey.Time),
                                         GetKeyValue(log, LogKey.CameraName));
                // Reached by any LogType without a case above. The type is written to the error
                // log and the user sees only the unknown text, so a new log type needs its own
                // case here to get a readable sentence.
                default:
                    Log.Error("Unknown log type: {0}", log.LogType);
                    return Resources.Unknown;
            }
        }

        /// <summary>
        /// Picks the severity label for a log type without looking at any record: the listed types
        /// give the error text and every other type gives the information text. It does not consult
        /// TranslateToString, so adding a type to one switch changes nothing in the other.
        /// </summary>
        internal static string CategorizeAndTranslateToString(LogType type)
        {
            switch (type)
            {
                // Every listed type falls through to the single error return, and the order within
                // the list has no effect.
                case LogType.CameraStatusDown:
                case LogType.TriggerScheduleFail:
                case LogType.ActionNotActivated:
                case LogType.ActionNotStarted:
                case LogType.ActionNotStopped:
                case LogType.TriggerFailAction:
                case LogType.ActionNotDeactivated:
                case LogType.TriggerStopActionFail:
                case LogType.RecordingFailCameraAccess:
                case LogType.RecordingFailure:
                case LogType.RecordingAudioFailure:
                case LogType.DiskError:
                case LogType.DiskNotFoundError:
                case LogType.MotionWindowsMissing:
                case LogType.DiskFull:
                case LogType.SmtpMailRetry:
                case LogType.SmtpMailNotSent:
                case LogType.RuleNotExecutable:
                case LogType.HttpRequestFailed:
                case LogType.RecordingExportFailed:
                case LogType.RecordingExportDiskSpaceShortage:
                case LogType.DiskDataIntruder:
                case LogType.RestartDeviceError:
                case LogType.CameraReloadFailed:
                case LogType.AuxDeviceStatusDown:
                case LogType.DeviceReloadFailed:
                case LogType.AssignIPOperationFailed:
                case LogType.SetDateTimeFailed:
                case LogType.FactoryResetFailed:
                case LogType.DeviceUpgradeFailed:
                case LogType.ReplaceDeviceError:
                case LogType.RestoreDevicesError:
                case LogType.DeviceUserSetFailed:
                case LogType.DeviceUserRemovalFailed:
                case LogType.DeviceUserSetPasswordFailed:
                case LogType.SetPasswordOperationFailed:
                case LogType.RecordingDirectoryInaccessible:
                case LogType.CollectDataError:
                case LogType.AcapInstallationError:
                case LogType.LogTranslator_CreateRestorePointsError:
                case LogType.LogTranslator_NightlyRestorePointsError:
                case LogType.DeviceAccess:
                case LogType.DatabaseBackupFailed:
                case LogType.FailoverConnected:
                    return Resources.Log_Error;
                // Any type not listed, including all success, start and cancel forms, is labeled
                // as information.
                default:
                    return Resources.Log_Info;
            }
        }

        /// <summary>
        /// Helper method which gets the key value in a log as a DateTime string. Since some LogTypes could create logs where some keys
        /// are missing, this method handles setting a valid translated string in case that occurs.
        /// </summary>
        /// <param name="log">The log which should be looked up in.</param>
        /// <param name="key">The key which value should be retrieved.</param>
        /// <returns>The value for the specified key if found, otherwise a specific string denoting that the key is missing in the log.</returns>
        internal static string GetKeyValueAsDateTime(ILogModel log, LogKey key)
        {
            // A null record or a null pair collection gives "-" directly, before the FromTime and
            // ToTime fallbacks are checked. A record without pairs therefore shows "-" even for
            // search bounds.
            if (log == null || log.LogKeyValuePairs == null)
                return InvalidValueSymbol;

            // The first pair with a matching key wins, and later duplicates of the same key are
            // ignored.
            var time = log.LogKeyValuePairs.FirstOrDefault(l => l.Key == key);
            if (time != null)
            {
                DateTime parsedDateTime;
                // The stored text is parsed with the invariant culture, so the field order of the
                // stored date does not depend on the user's settings. AssumeUniversal treats a
                // value without an offset as UTC, so a stored 12:00 with no offset shows as 13:00
                // on a machine one hour ahead of UTC.
                if (!DateTime.TryParse(time.StringValue, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out parsedDateTime))
                {
                    // A value that is not a date is logged as a warning and shown exactly as
                    // stored rather than as "-", so the user still sees the recorded text.
                    Log.Warn("Could not parse {0} to a date time", time.StringValue);
                    return time.StringValue;
                }

                // The parsed value is converted to the machine's time zone and formatted with the
                // current culture's general date and time pattern. A stored value with an explicit
                // offset is converted from that offset.
                return parsedDateTime.ToLocalTime().ToString(CultureInfo.CurrentCulture);
            }

            // A missing FromTime means no start bound was stored, so the unspecified start text is
            // shown instead of "-".
            if (key == LogKey.FromTime)
            {
                return Resources.Log_UnspecifiedStart;
            }

            // A missing ToTime likewise shows the unspecified end text.
            if (key == LogKey.ToTime)
            {
                return Resources.Log_UnspecifiedEnd;
            }

            // Any other missing date key is logged with the record type and key, and shows "-".
            Log.Warn("Log object type: {0} does not contain key: {1}", log.LogType, key);
            return InvalidValueSymbol;
        }

        /// <summary>
        /// Helper method which lookups the value for the specified key in the supplied log. If a log doesnt have the specified key the method returns a valid string indicating that.
        /// </summary>
        /// <param name="log">The log which should be looked up in.</param>
        /// <param name="key">The key which value should be retrieved.</param>
        /// <returns>The value for the specified key if found, otherwise a specific string denoting that the key is missing in the log.</returns>
        internal static string GetKeyValue(ILogModel log, LogKey key)
        {
            // The null-conditional read covers both a null record and a null pair collection in
            // one test.
            if (log?.LogKeyValuePairs == null)
                return InvalidValueSymbol;

            // As in the date lookup, the first pair with the key is used and later duplicates are
            // ignored.
            var value = log.LogKeyValuePairs.FirstOrDefault(l => l.Key == key);
            if (value != null)
                return value.StringValue;

            // A missing key is not logged here, unlike in the date lookup, so absent plain values
            // only show up as "-" in the text.
            return InvalidValueSymbol;
        }

        /// <summary>
        /// Turns a numeric system event code into a sentence fragment that then fills the
        /// trigger-on or trigger-off template. Codes 1 to 6 have their own text, and any other
        /// value, including the 0 left by a failed parse, gives the unknown event text. isTriggerOn
        /// changes the wording only for code 3 when a directory is known.
        /// </summary>
        private static string RetrieveEventTypeString(ILogModel log, int eventType, bool isTriggerOn)
        {
            string output;
            switch (eventType)
            {
                // Code 1 names the source from the CameraName key in the lost connection text.
                case 1:
                    var sourceName = GetKeyValue(log, LogKey.CameraName);
                    output = string.Format(
                                           CultureInfo.CurrentCulture,
                                           Resources.Log_SystemEvent_LostConnection,
                                           sourceName);
                    break;
                // Code 2 is the constant disk full text.
                case 2:
                    output = Resources.Log_SystemEvent_DiskFull;
                    break;
                case 3:
                    var directory = GetKeyValue(log, LogKey.RecordingDirectory);
                    // GetKeyValue returns "-" for a missing key, so this empty check picks the
                    // general access denied text only when the key is stored with a null or empty
                    // value. A missing key goes to the directory-specific text with "-" as the
                    // directory.
                    if (string.IsNullOrEmpty(directory))
                    {
                        output = Resources.Log_SystemEvent_DiskAccessDenied;
                    }
                    else if (isTriggerOn)
                    {
                        // The on and off templates receive the same directory value, and only the
                        // wording differs.
                        output = string.Format(
                                               CultureInfo.CurrentCulture,
                                               Resources.Log_SystemEvent_DiskAccessDenied_With_Directory_On,
                                               directory);
                    }
                    else
                    {
                        output = string.Format(
                                               CultureInfo.CurrentCulture,
                                               Resources.Log_SystemEvent_DiskAccessDenied_With_Directory_Off,
                                               directory);
                    }

                    break;
                case 4:
                    // Codes 4 and 5 name the camera from CameraName in the recording error and
                    // audio recording error texts.
                    var recordingErrorSource = GetKeyValue(log, LogKey.CameraName);
                    output = string.Format(
                                           CultureInfo.CurrentCulture,
                                           Resources.Log_SystemEvent_RecordingError,
                                           recordingErrorSource);
                    break;
                case 5:
                    var recordingAudioErrorSource = GetKeyValue(log, LogKey.CameraName);
                    output = string.Format(
                                           CultureInfo.CurrentCulture,
                                           Resources.Log_SystemEvent_RecordingAudioError,
                                           recordingAudioErrorSource);
                    break;
                case 6:
                    // Code 6 is a constant combined text with no values from the record.
                    output = Resources.Log_SystemEvent_Combined;
                    break;
                default:
                    output = Resources.Log_SystemEvent_Unknown;
                    break;
            }

            return output;
        }

        /// <summary>
        /// Maps a numeric system alarm code to text for the acknowledged template. Some codes give
        /// constant text, and others fill in the camera, vendor and model, or server name from the
        /// same record. A code with no case gives the unknown text.
        /// </summary>
        private static string GetAlarmTypeResource(ILogModel log, int systemAlarmTypeEnumInt)
        {
            string resource;
            switch (systemAlarmTypeEnumInt)
            {
                // Code 4 names the camera from CameraName.
                case 4:
                    resource = string.Format(
                                             CultureInfo.CurrentCulture,
                                             Resources.Alarm_CameraStatusDown,
                                             GetKeyValue(log, LogKey.CameraName));
                    break;
                // Codes 3, 5 to 8 and 12 to 16 give constant text with no values from the record.
                case 5:
                    resource = Resources.AlarmType_DiskAccessDenied;
                    break;
                case 7:
                    resource = Resources.AlarmType_DiskFull;
                    break;
                case 12:
                    resource = Resources.AlarmType_IntrudingDiskData;
                    break;
                case 3:
                    resource = Resources.AlarmType_PredefinedMD;
                    break;
                case 6:
                    resource = Resources.AlarmType_WindowsFirewallOn;
                    break;
                case 8:
                    resource = Resources.AlarmType_MailNotSent;
                    break;
                // Codes 9, 10, 11 and 26 all map to the failing rule text, and the rule itself is
                // not named.
                case 9:
                case 10:
                case 11:
                case 26:
                    resource = Resources.AlarmType_FailingRule;
                    break;
                case 13:
                    resource = Resources.AlarmType_RecordingExportFailed;
                    break;
                case 14:
                    resource = Resources.AlarmType_RecordingExportDiskSpaceShortage;
                    break;
                case 16:
                    resource = Resources.AlarmType_FailoverDiskAccessError;
                    break;
                case 15:
                    resource = Resources.AlarmType_FailoverDiskFull;
                    break;
                // Codes 17 and 18 pass the vendor and then the model into the device status
                // descriptions.
                case 17:
                    resource = string.Format(
                                             CultureInfo.CurrentCulture,
                                             Resources.Alarm_AuxDeviceStatusDown_Description,
                                             GetKeyValue(log, LogKey.VendorName),
                                             GetKeyValue(log, LogKey.Model));
                    break;
                case 18:
                    resource = string.Format(
                                             CultureInfo.CurrentCulture,
                                             Resources.Alarm_DeviceStatusDown_Description,
                                             GetKeyValue(log, LogKey.VendorName),
                                             GetKeyValue(log, LogKey.Model));
                    break;
                // Code 22 fills the database transactions alarm text from the Model key.
                case 22:
                    resource = string.Format(
                                             CultureInfo.CurrentCulture,
                                             Resources.Alarm_DatabaseTransactionsHigh,
                                             GetKeyValue(log, LogKey.Model));
                    break;
                // Codes 24 and 25 name a camera and a server from their own keys.
                case 24:
                    resource = string.Format(
                                             CultureInfo.CurrentCulture,
                                             Resources.Alarm_MediaProfilesMissing,
                                             GetKeyValue(log, LogKey.CameraName));
                    break;
                case 25:
                    resource = string.Format(
                                             CultureInfo.CurrentCulture,
                                             Resources.Alarm_ServerStatusDown,
                                             GetKeyValue(log, LogKey.ServerName));
                    break;
                // Code 34 is constant text.
                case 34:
                    resource = Resources.Alarm_DatabaseBackupCorrupt;
                    break;
                // Codes with no case, such as 1, 2 or 19 to 21, give the unknown text, which the
                // caller still wraps in the acknowledged template.
                default:
                    resource = Resources.Unknown;
                    break;
            }

            return resource;
        }
    }
}
