/*
 * Turns alarms from three sources (alarm models, alarm DTOs and alarm log entries) into title and
 * description text for display. Each public overload picks that source's title or description text
 * and its key/value list. It hands them to a shared title switch, or to AlarmTranslator for
 * descriptions, along with a lookup delegate that resolves an AlarmKey to its string. A null model
 * or log entry yields the placeholder "-", and so does a key that is not in the list.
 */
namespace Client.Application.Alarms
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Client.Properties;
    using WindowsClientApi.Common.AlarmHandling;
    using Client.Application.Alarms.Private.Data;

    internal static class ClientAlarmTranslator
    {
        /// <summary>
        /// Placeholder returned for a null model or log entry, and for any key not found in an
        /// alarm's key/value list.
        /// </summary>
        private static readonly string DefaultValue = "-";

        internal static string TranslateToTitleString(AlarmModel alarm)
        {
            if (alarm == null)
            {
                return DefaultValue;
            }

            // The lambda defers the key lookup, so the key list is searched only when the alarm
            // type's title needs a key value; only the motion detection title does.
            return TranslateToTitleString(alarm.AlarmType,
                                          alarm.Title,
                                          alarmKey => GetKeyValue(alarm.AlarmKeyValues,
                                                                  alarmKey));
        }

        internal static string TranslateToTitleString(AlarmDto alarm)
        {
            return TranslateToTitleString(alarm.AlarmType,
                                          alarm.Title,
                                          alarmKey => GetKeyValue(alarm.KeyValues,
                                                                  alarmKey));
        }

        internal static string TranslateToTitleString(Client.Logs.AlarmLogModel alarm)
        {
            if (alarm == null)
            {
                return DefaultValue;
            }

            // Log entries pass OriginalTitle as the title handed to the shared switch, together
            // with a lookup over the entry's own key values.
            return TranslateToTitleString(alarm.AlarmType,
                                          alarm.OriginalTitle,
                                          alarmKey => GetKeyValue(alarm.AlarmKeyValues,
                                                                  alarmKey));
        }

        internal static string TranslateToDescriptionString(AlarmModel alarm)
        {
            if (alarm == null)
            {
                return DefaultValue;
            }

            // AlarmTranslator builds the description wording; this class only supplies the type,
            // the raw message and a key lookup bound to this alarm's key values.
            return Private.Data.AlarmTranslator.TranslateToDescriptionString(alarm.AlarmType,
                                                    alarm.Message,
                                                    alarmKey => GetKeyValue(alarm.AlarmKeyValues,
                                                                            alarmKey));
        }

        internal static string TranslateToDescriptionString(Client.Logs.AlarmLogModel alarm)
        {
            if (alarm == null)
            {
                return DefaultValue;
            }

            // For log entries the raw text is OriginalDescription, paired with the same key lookup
            // as the log entry title.
            return Private.Data.AlarmTranslator.TranslateToDescriptionString(alarm.AlarmType,
                                                    alarm.OriginalDescription,
                                                    alarmKey => GetKeyValue(alarm.AlarmKeyValues,
                                                                            alarmKey));
        }

        internal static string TranslateToDescriptionString(AlarmDto alarm)
        {
            return Private.Data.AlarmTranslator.TranslateToDescriptionString(alarm.AlarmType,
                                                    alarm.Description,
                                                    alarmKey => GetKeyValue(alarm.KeyValues,
                                                                            alarmKey));
        }

        /// <summary>
        /// License plate and user alarms keep their stored title unchanged. Motion detection
        /// formats the localized title with the rule name using CurrentCulture; an alarm without a
        /// MotionDetectionRuleName key gets "-" in its place. Every other type, including values
        /// not listed, gets the one generic system alarm title, and its stored title is ignored.
        /// </summary>
        private static string TranslateToTitleString(AlarmType alarmType, string title, Func<AlarmKey, string> getKeyValue)
        {
            switch (alarmType)
            {
                case AlarmType.LicensePlateMatch:
                    return title;

                case AlarmType.UserAlarm:
                    return title;

                case AlarmType.MotionDetection:
                    return string.Format(CultureInfo.CurrentCulture,
                                         Resources.MotionDetection_Title,
                                         getKeyValue(AlarmKey.MotionDetectionRuleName));

                default:
                    return Resources.Alarm_SystemAlarm_Title;
            }
        }

        /// <summary>
        /// Returns the StringValue of the first entry whose Key matches, so later duplicates of a
        /// key are ignored; no match gives "-".
        /// </summary>
        private static string GetKeyValue(IList<AlarmKeyValue> alarmAlarmKeyValues, AlarmKey key)
        {
            var value = alarmAlarmKeyValues.FirstOrDefault(keyValue => key == keyValue.Key);
            if (value != null)
            {
                return value.StringValue;
            }

            return DefaultValue;
        }

        /// <summary>
        /// Same first-match lookup for DTO key/value lists, but it reads Value instead of
        /// StringValue.
        /// </summary>
        private static string GetKeyValue(IList<AlarmKeyValueDto> alarmKeyValueDtos, AlarmKey key)
        {
            var value = alarmKeyValueDtos.FirstOrDefault(keyValue => key == keyValue.Key);
            if (value != null)
            {
                return value.Value;
            }

            return DefaultValue;
        }
    }
}
