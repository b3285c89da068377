/*
 * Builds the localized title and description shown for an alarm, for either a client AlarmDO or a
 * server AlarmDto. The public overloads read the type, the raw text and a lookup delegate from the
 * alarm, then hand them to a shared switch on AlarmType. Each switch case picks a resource format
 * string and fills it with values fetched by AlarmKey. Some types show the server's raw text
 * unchanged, and unknown types fall back to a generic resource. Missing keys show as "-".
 */
using System;
using System.Globalization;
using System.Linq;
using Client.Common;
using WindowsClientApi.Common.AlarmHandling;

namespace Client.Application.Alarms.Private.Data 
{
	static class AlarmTranslator
	{
		/// <summary>
		/// Shown in place of a value when the alarm, its key/value list or the requested key is
		/// missing.
		/// </summary>
		private static readonly string defaultValue = "-";

		internal static string TranslateToTitleString(AlarmDO alarm)
		{
			return TranslateToTitleString(alarm.AlarmType, alarm.Title, (alarmKey) => GetKeyValue(alarm, alarmKey));
		}

		internal static string TranslateToTitleString(AlarmDto alarm)
		{
			// The delegate closes over the alarm, so key lookups are deferred until the switch
			// asks for a specific key.
			return TranslateToTitleString(alarm.AlarmType, alarm.Title, (alarmKey) => GetKeyValue(alarm, alarmKey));
		}

		internal static string TranslateToDescriptionString(AlarmDO alarm)
		{
			return TranslateToDescriptionString(alarm.AlarmType, alarm.Message, (alarmKey) => GetKeyValue(alarm, alarmKey));
		}

		internal static string TranslateToDescriptionString(AlarmDto alarm)
		{
			// The DTO's text comes from Description, while the DO overload reads Message; the
			// converter maps these two fields to each other.
			return TranslateToDescriptionString(alarm.AlarmType, alarm.Description, (alarmKey) => GetKeyValue(alarm, alarmKey));
		}
		private static string TranslateToTitleString(AlarmType alarmType, string title, Func<AlarmKey, string> getKeyValue)
		{
			switch (alarmType)
			{
				case AlarmType.CameraStatus:
				case AlarmType.RecordingError:
					// These types keep the server-supplied title; every type not listed in this
					// switch gets the generic system-alarm title.
					return title;

				case (AlarmType.MotionDetectionStatus):
					// Only DeviceName is fetched here, as the single format argument; if the alarm
					// has no such key, the title shows "-" in its place.
					return string.Format(CultureInfo.CurrentCulture, Properties.Resources.MotionDetection_Title, getKeyValue(AlarmKey.DeviceName));
    
				default:
					return Properties.Resources.Alarm_SystemAlarm_Title;
			}
		}

		/// <summary>
		/// Unlike the title version this one is internal, so callers holding only a type, a text
		/// and a lookup can use it directly.
		/// </summary>
		internal static string TranslateToDescriptionString(AlarmType alarmType, string description, Func<AlarmKey, string> getKeyValue)
		{
			switch (alarmType)
			{
				case AlarmType.CameraStatus:
				case AlarmType.RecordingError:
					// Same pass-through rule as the title: these two types show the raw server
					// text unchanged.
					return description;

				case (AlarmType.MotionDetectionStatus):
					return string.Format(CultureInfo.CurrentCulture, Properties.Resources.MotionDetection_Description, getKeyValue(AlarmKey.DeviceName));

                case (AlarmType.CameraStatusDown):
					return string.Format(CultureInfo.CurrentCulture, Properties.Resources.Alarm_CameraStatusDown_Description, getKeyValue(AlarmKey.DeviceName));

				case (AlarmType.DiskAccessDenied):
					return string.Format(CultureInfo.CurrentCulture, Properties.Resources.Alarm_DiskAccessDenied, getKeyValue(AlarmKey.DrivePath));

				case (AlarmType.WindowsFirewallOn):
					// Called with no arguments, so the resource text is used as it stands apart
					// from format processing.
					return string.Format(CultureInfo.CurrentCulture, Properties.Resources.Alarm_WindowsFirewallOn_Description);

				case (AlarmType.DiskFull):
					return string.Format(CultureInfo.CurrentCulture, Properties.Resources.Alarm_DiskFull, getKeyValue(AlarmKey.DrivePath));

				case (AlarmType.ForeignDiskDataPresent):
					return string.Format(CultureInfo.CurrentCulture, Properties.Resources.Alarm_IntrudingDiskData, getKeyValue(AlarmKey.DrivePath));

				case (AlarmType.ServerMailActionFailure):
					return string.Format(CultureInfo.CurrentCulture, Properties.Resources.Alarm_MailNotSent, getKeyValue(AlarmKey.MailSender));

				case (AlarmType.ActionError):
					// Two lookups are passed in order, RuleName then ActionName, so the resource's
					// placeholders must be numbered in that same order.
					return string.Format(CultureInfo.CurrentCulture, Properties.Resources.Alarm_ActionFailingRule, getKeyValue(AlarmKey.RuleName), getKeyValue(AlarmKey.ActionName));

				case (AlarmType.TriggerError):
					return string.Format(CultureInfo.CurrentCulture, Properties.Resources.Alarm_TriggerFailingRule, getKeyValue(AlarmKey.RuleName), getKeyValue(AlarmKey.TriggerName));

				case (AlarmType.RuleNotExecutable):
					return string.Format(CultureInfo.CurrentCulture, Properties.Resources.Alarm_RuleNotExecutable, getKeyValue(AlarmKey.RuleName));

				case (AlarmType.RecordingExportFailed):
					return string.Format(CultureInfo.CurrentCulture, Properties.Resources.Alarm_RecordingExportFailed, getKeyValue(AlarmKey.ExportPath));

				case (AlarmType.RecordingExportDiskSpaceShortage):
					return string.Format(CultureInfo.CurrentCulture, Properties.Resources.Alarm_RecordingExportDiskSpaceShortage, getKeyValue(AlarmKey.ExportPath));

                case (AlarmType.FailoverDiskFull):
					return string.Format(CultureInfo.CurrentCulture, Properties.Resources.Alarm_FailoverDiskFull, getKeyValue(AlarmKey.DeviceName));

                case (AlarmType.FailoverDiskAccessError):
					return string.Format(CultureInfo.CurrentCulture, Properties.Resources.Alarm_FailoverDiskAccessError, getKeyValue(AlarmKey.DeviceName));

                case (AlarmType.AuxDeviceStatusDown):
					return string.Format(CultureInfo.CurrentCulture, Properties.Resources.Alarm_AuxDeviceStatusDown_Description, getKeyValue(AlarmKey.DeviceName));
                    
                case (AlarmType.DeviceStatusDown):
					// DeviceType and DeviceId fill the two placeholders in that order.
					return string.Format(CultureInfo.CurrentCulture, Properties.Resources.Alarm_DeviceStatusDown_Description, getKeyValue(AlarmKey.DeviceType), getKeyValue(AlarmKey.DeviceId));

                case (AlarmType.RecordingError_Description):
					return string.Format(CultureInfo.CurrentCulture, Properties.Resources.Alarm_RecordingError_Description, getKeyValue(AlarmKey.DeviceName));
                    
                case (AlarmType.RecordingAudioError_Description):
					return string.Format(CultureInfo.CurrentCulture, Properties.Resources.Alarm_RecordingAudioError_Description, getKeyValue(AlarmKey.DeviceName));

                case (AlarmType.StreamingFailureDueToInternalServerError_Description):
					return string.Format(CultureInfo.CurrentCulture, Properties.Resources.Alarm_StreamingFailureDueToInternalServerError_Description, getKeyValue(AlarmKey.DeviceName));
                    
                case (AlarmType.DatabaseTransactionsHigh):
					// The SQL latency value goes into the text just as it is stored; no number
					// formatting is applied here.
					return string.Format(CultureInfo.CurrentCulture, Properties.Resources.Alarm_DatabaseTransactionsHigh, getKeyValue(AlarmKey.SqlLatency));

				case (AlarmType.UnexpectedServerShutdown):
					return string.Format(CultureInfo.CurrentCulture, Properties.Resources.Alarm_UnexpectedServerShutdown);

				case (AlarmType.MediaProfileNotFound):
					return string.Format(CultureInfo.CurrentCulture, Properties.Resources.Alarm_MediaProfilesMissing, getKeyValue(AlarmKey.DeviceName));

				default:
					// Any type not listed, including ones added to AlarmType later, shows the
					// generic "Unknown" resource.
					return Properties.Resources.Unknown;
			}
		}

		private static string GetKeyValue(AlarmDO alarm, AlarmKey key)
		{
			if (alarm == null || alarm.AlarmKeyValues == null)
				return defaultValue;

			// With duplicate keys the first match wins; a key that exists with a null value
			// returns null, which string.Format renders as empty text rather than "-".
			var keyValue = alarm.AlarmKeyValues.FirstOrDefault(kv => key == kv.Key);
			return keyValue != null
				? keyValue.StringValue
				: defaultValue;
		}

		private static string GetKeyValue(AlarmDto alarm, AlarmKey key)
		{
			if (alarm == null || alarm.KeyValues == null)
				return defaultValue;

			// Same lookup as the DO version, but it reads the DTO's KeyValues list and its Value
			// field.
			var keyValue = alarm.KeyValues.FirstOrDefault(kv => key == kv.Key);
			return keyValue != null
				? keyValue.Value
				: defaultValue;
		}
	}
}
