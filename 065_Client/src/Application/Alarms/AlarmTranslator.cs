/*
 * Turns alarms held in three shapes (AlarmModel, AlarmLogModel, AlarmDto) into localized title and
 * description text. Each internal overload takes its own type's stored title or description and a
 * lambda that looks key values up in that same object, then hands both to one private switch on
 * AlarmType. Because the lookup is passed as a Func, the switch is written once for all three
 * shapes, and key values are read only by the cases that use them. A missing alarm, a missing key
 * collection or an absent key gives "-" as the value. All text is formatted with the current
 * culture.
 */
using System.Globalization;
using System.Linq;
using Telvonex.DependencyInjection;
using CA.Core.ApplicationSettings;
using Client.Logs;
using Client.Properties;
using WindowsClientApi.Common.AlarmHandling;
using Client.Application.Alarms.Private.Data;

namespace Client.Application.Alarms
{
    internal static class AlarmTranslator
    {
        /// <summary>
        /// Text put into a template in place of any key value that cannot be found, so a message
        /// still reads with a dash where the value is missing.
        /// </summary>
        private static readonly string DefaultValue = "-";

        /// <summary>
        /// The alarm's stored Title is passed through unchanged for the two connection and failover
        /// types; every other type builds or picks its title from resources.
        /// </summary>
        internal static string TranslateToTitleString(AlarmModel alarm)
        {
            return TranslateToTitleString(alarm.AlarmType, alarm.Title, alarmKey => GetKeyValue(alarm, alarmKey));
        }

        /// <summary>
        /// Log entries pass OriginalTitle rather than a Title property as the stored text.
        /// </summary>
        internal static string TranslateToTitleString(AlarmLogModel alarm)
        {
            return TranslateToTitleString(alarm.AlarmType, alarm.OriginalTitle, alarmKey => GetKeyValue(alarm, alarmKey));
        }

        internal static string TranslateToTitleString(AlarmDto alarm)
        {
            return TranslateToTitleString(alarm.AlarmType, alarm.Title, alarmKey => GetKeyValue(alarm, alarmKey));
        }

        internal static string TranslateToDescriptionString(AlarmModel alarm)
        {
            return TranslateToDescriptionString(alarm.AlarmType, alarm.Message, alarmKey => GetKeyValue(alarm, alarmKey));
        }

        internal static string TranslateToDescriptionString(AlarmLogModel alarm)
        {
            return TranslateToDescriptionString(alarm.AlarmType, alarm.OriginalDescription, alarmKey => GetKeyValue(alarm, alarmKey));
        }

        internal static string TranslateToDescriptionString(AlarmDto alarm)
        {
            return TranslateToDescriptionString(alarm.AlarmType, alarm.Description, alarmKey => GetKeyValue(alarm, alarmKey));
        }

        /// <summary>
        /// Has only three outcomes. CameraConnectionLost and DeviceHardFailover return the stored
        /// title as it is, and MotionDetection fills the motion template with the camera name.
        /// Every other type, including the many that have their own description, gets the generic
        /// system alarm title. Example: a MotionDetection alarm with no CameraName key fills the
        /// template with "-".
        /// </summary>
        private static string TranslateToTitleString(AlarmType alarmType, string title, System.Func<AlarmKey, string> getKeyValue)
        {
            switch (alarmType)
            {
                case AlarmType.CameraConnectionLost:
                case AlarmType.DeviceHardFailover:
                    return title;
                case AlarmType.MotionDetection:
                    return string.Format(CultureInfo.CurrentCulture, Resources.MotionDetection_Title, getKeyValue(AlarmKey.CameraName));
                default:
                    return Resources.Alarm_SystemAlarm_Title;
            }
        }

        /// <summary>
        /// Each case pairs a resource template with the keys its placeholders need, passed in
        /// placeholder order. Unlisted types return Resources.Unknown, while the title switch falls
        /// back to the generic system alarm title, so the two defaults differ.
        /// </summary>
        private static string TranslateToDescriptionString(AlarmType alarmType, string description, System.Func<AlarmKey, string> getKeyValue)
        {
            switch (alarmType)
            {
                case AlarmType.CameraConnectionLost:
                case AlarmType.DeviceHardFailover:
                    return description;
                case AlarmType.MotionDetection:
                    return string.Format(CultureInfo.CurrentCulture, Resources.MotionDetection_Description, getKeyValue(AlarmKey.CameraName));
                case AlarmType.CameraStatusDown:
                    return string.Format(CultureInfo.CurrentCulture, Resources.Alarm_CameraStatusDown, getKeyValue(AlarmKey.CameraName));
                case AlarmType.DiskAccessDeniedLost:
                    return string.Format(CultureInfo.CurrentCulture, Resources.Alarm_DiskAccessDenied, getKeyValue(AlarmKey.DiskId));
                case AlarmType.WindowsFirewallIsOn:
                    // Formatted with no arguments, so the template must contain no placeholder; an
                    // index such as {0} would throw FormatException.
                    return string.Format(CultureInfo.CurrentCulture, Resources.Alarm_WindowsFirewallOn_Description);
                case AlarmType.DiskFullLost:
                    return string.Format(CultureInfo.CurrentCulture, Resources.Alarm_DiskFull, getKeyValue(AlarmKey.DiskId));
                case AlarmType.IntrudingDiskDataLost:
                    return string.Format(CultureInfo.CurrentCulture, Resources.Alarm_IntrudingDiskData, getKeyValue(AlarmKey.DiskId));
                case AlarmType.MailNotSent:
                    return string.Format(CultureInfo.CurrentCulture, Resources.Alarm_MailNotSent, getKeyValue(AlarmKey.SmtpServer));
                case AlarmType.ActionFailingRuleLost:
                    // RuleName fills {0} and ErrorMessage fills {1}; swapping the calls would swap
                    // them in the text.
                    return string.Format(CultureInfo.CurrentCulture, Resources.Alarm_ActionFailingRule, getKeyValue(AlarmKey.RuleName), getKeyValue(AlarmKey.ErrorMessage));
                case AlarmType.TriggerFailingRuleLostDisabled:
                    return string.Format(CultureInfo.CurrentCulture, Resources.Alarm_TriggerFailingRuleDisable, getKeyValue(AlarmKey.RuleName), getKeyValue(AlarmKey.CameraNames));
                case AlarmType.TriggerFailingRuleLostNotDisabled:
                    return string.Format(CultureInfo.CurrentCulture, Resources.Alarm_TriggerFailingRuleNoDisable, getKeyValue(AlarmKey.RuleName), getKeyValue(AlarmKey.CameraNames));
                case AlarmType.RuleNotExecutable:
                    return string.Format(CultureInfo.CurrentCulture, Resources.Alarm_RuleNotExecutable, getKeyValue(AlarmKey.RuleName));
                case AlarmType.ExportRecordingFailed:
                    return string.Format(CultureInfo.CurrentCulture, Resources.Alarm_RecordingExportFailed, getKeyValue(AlarmKey.SaveLocations));
                case AlarmType.ExportRecordingDiskSpaceShortage:
                    return string.Format(CultureInfo.CurrentCulture, Resources.Alarm_RecordingExportDiskSpaceShortage, getKeyValue(AlarmKey.SaveLocations));
                case AlarmType.FailoverDiskLost:
                    return string.Format(CultureInfo.CurrentCulture, Resources.Alarm_FailoverDiskFull, getKeyValue(AlarmKey.CameraName));
                case AlarmType.FailoverDiskAccessDeniedLost:
                    return string.Format(CultureInfo.CurrentCulture, Resources.Alarm_FailoverDiskAccessError, getKeyValue(AlarmKey.CameraName));
                case AlarmType.StreamingAudioFailure:
                    return string.Format(CultureInfo.CurrentCulture, Resources.Alarm_AuxDeviceStatusDown_Description, getKeyValue(AlarmKey.CameraName));
                case AlarmType.RecordingCameraDown:
                    // The sensor number comes first and the device name second, matching the order
                    // of the template's placeholders.
                    return string.Format(CultureInfo.CurrentCulture, Resources.Alarm_DeviceStatusDown_Description, getKeyValue(AlarmKey.SensorNumber), getKeyValue(AlarmKey.DeviceName));
                case AlarmType.RecordingFailure:
                    return string.Format(CultureInfo.CurrentCulture, Resources.Alarm_RecordingError_Description, getKeyValue(AlarmKey.CameraName));
                case AlarmType.RecordingAudioFailure:
                    return string.Format(CultureInfo.CurrentCulture, Resources.Alarm_RecordingAudioError_Description, getKeyValue(AlarmKey.CameraName));
                case AlarmType.FailoverStreamFailure:
                    return string.Format(CultureInfo.CurrentCulture, Resources.Alarm_StreamingFailureDueToInternalServerError_Description, getKeyValue(AlarmKey.CameraName));
                case AlarmType.DatabaseTransactionsHigh:
                    return string.Format(CultureInfo.CurrentCulture, Resources.Alarm_DatabaseTransactionsHigh, getKeyValue(AlarmKey.SqlRate));
                case AlarmType.UnexpectedServerShutdown:
                    // The product name comes from the service resolver when this case runs, not
                    // from the alarm's keys; only the two shutdown cases read it.
                    IProductInformation productInformation = ServiceResolver.Resolve<IProductInformation>();
                    // FormatUI inserts the product name first, and its result is then used as the
                    // format string with no arguments, so any brace left in that result would make
                    // string.Format throw.
                    return string.Format(CultureInfo.CurrentCulture, ResourcesExtension.FormatUI(Resources.Alarm_UnexpectedServerShutdown, productInformation.ProductName));
                case AlarmType.UnexpectedServiceShutdown:
                    // Reuses the local declared in the previous case, since all case sections of
                    // one switch share a scope; here the name is passed straight to string.Format.
                    productInformation = ServiceResolver.Resolve<IProductInformation>();
                    return string.Format(CultureInfo.CurrentCulture, Resources.Alarm_UnexpectedServiceShutdown, productInformation.ProductName);
                case AlarmType.MediaProfilesMissing:
                    return string.Format(CultureInfo.CurrentCulture, Resources.Alarm_MediaProfilesMissing, getKeyValue(AlarmKey.CameraName));
                case AlarmType.DeviceStatusDown:
                    return string.Format(CultureInfo.CurrentCulture, Resources.Alarm_ServerStatusDown, getKeyValue(AlarmKey.CameraName));
                case AlarmType.RemoteAccessConnectionError:
                    return string.Format(CultureInfo.CurrentCulture, Resources.Alarm_RemoteAccessConnectionError);
                case AlarmType.RemoteAccessCredentialsMismatch:
                    return string.Format(CultureInfo.CurrentCulture, Resources.Alarm_RemoteAccessCredentialsMismatch);
                case AlarmType.CertificateAuthoritySoonExpired:
                    return string.Format(CultureInfo.CurrentCulture,
                        Resources.Alarm_CertificateAuthorityAboutToExpire, getKeyValue(AlarmKey.CameraName));
                case AlarmType.CertificateAuthorityExpired:
                    return string.Format(CultureInfo.CurrentCulture,
                        Resources.Alarm_CertificateAuthorityExpired, getKeyValue(AlarmKey.CameraName));
                case AlarmType.Dot1XCACertificateAboutToExpire:
                    return string.Format(CultureInfo.CurrentCulture,
                        Resources.Alarm_Dot1XCACertificateAboutToExpire, getKeyValue(AlarmKey.CameraName));
                case AlarmType.Dot1XCACertificateExpired:
                    return string.Format(CultureInfo.CurrentCulture,
                        Resources.Alarm_Dot1XCACertificateExpired, getKeyValue(AlarmKey.CameraName));
                case AlarmType.DatabaseBackupCorrupt:
                    return string.Format(CultureInfo.CurrentCulture, Resources.Alarm_DatabaseBackupCorrupt);
                default:
                    return Resources.Unknown;
            }
        }

        /// <summary>
        /// A null alarm or a null key collection returns "-". With duplicate keys, FirstOrDefault
        /// takes the first match. A found entry's StringValue is returned as it is; string.Format
        /// renders a null argument as empty text.
        /// </summary>
        private static string GetKeyValue(AlarmModel alarm, AlarmKey key)
        {
            if (alarm?.AlarmKeyValues == null)
            {
                return DefaultValue;
            }

            AlarmKeyValue alarmKeyValue = alarm.AlarmKeyValues.FirstOrDefault(keyValue => key == keyValue.Key);

            return alarmKeyValue != null ? alarmKeyValue.StringValue : DefaultValue;
        }

        /// <summary>
        /// Same lookup for log entries, with the same "-" fallbacks.
        /// </summary>
        private static string GetKeyValue(AlarmLogModel alarm, AlarmKey key)
        {
            if (alarm?.AlarmKeyValues == null)
            {
                return DefaultValue;
            }

            AlarmKeyValue alarmKeyValue = alarm.AlarmKeyValues.FirstOrDefault(keyValue => key == keyValue.Key);

            return alarmKeyValue != null ? alarmKeyValue.StringValue : DefaultValue;
        }

        /// <summary>
        /// The DTO keeps its pairs in KeyValues and the text in Value, but the rules are the same:
        /// the first match wins, otherwise "-".
        /// </summary>
        private static string GetKeyValue(AlarmDto alarm, AlarmKey key)
        {
            if (alarm?.KeyValues == null)
            {
                return DefaultValue;
            }

            AlarmKeyValueDto alarmKeyValue = alarm.KeyValues.FirstOrDefault(keyValue => key == keyValue.Key);

            return alarmKeyValue != null ? alarmKeyValue.Value : DefaultValue;
        }
    }
}
