/*
 * Reads marker attributes from StreamAlarmType enum fields by reflection. Each query looks up the
 * field named by the value's ToString and checks it for one attribute. GetStreamAlarmType searches
 * the other way, from an exception type to the field that names it. The translators use
 * GetAlarmTypeExtendedMessage to turn logged alarm values into text.
 */
namespace AcsCore.MediaStreaming.Alarms
{
    using AcsCore.Properties;
    using Telvonex.Core.Logging;
    using Telvonex.MediaStreaming;
    using JetBrains.Annotations;
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Reflection;

    public static class StreamAlarmTypeExtensions
    {
        public static string GetAlarmTypeExtendedMessage(this StreamAlarmType value)
        {
            // The order matters: SkipExtendedMessage returns empty silently, AlwaysIgnoreSendAlarm
            // returns empty with a warning, and only otherwise is the resource text looked up.
            // That text falls back to empty when the field has no resource attribute or the
            // resource lookup returns null.
            if (SkipExtendedMessage(value))
                return string.Empty;

            if (AlwaysIgnoreSendAlarm(value))
            {
                Log.Warn($"Stream alarm type '{value}' should not send an alarm");
                return string.Empty;
            }

            return GetAlarmTypeResourceAttribute(value)?.GetResourceString() ?? string.Empty;
        }

        [CanBeNull]
        public static StreamAlarmTypeResourceAttribute GetAlarmTypeResourceAttribute(this StreamAlarmType value)
        {
            // A value with no named field makes GetField return null, and the null-conditional
            // turns that into a null result.
            var memberInfo = typeof(StreamAlarmType).GetField(value.ToString());
            return memberInfo?.GetCustomAttribute<StreamAlarmTypeResourceAttribute>();
        }

        /// <summary>
        /// Check if a 'stream alarm type' is an exception.
        /// This check is done by comparing the 'stream alarm
        /// type' to media exceptions.
        /// </summary>
        public static bool IsExceptionType(this StreamAlarmType value)
        {
            var memberInfo = typeof(StreamAlarmType).GetField(value.ToString());
            return memberInfo.GetCustomAttribute<StreamAlarmTypeExceptionAttribute>() != null;
        }

        /// <summary>
        /// Check if a 'stream alarm type' is a warning.
        /// </summary>
        public static bool IsWarningType(this StreamAlarmType value)
        {
            var memberInfo = typeof(StreamAlarmType).GetField(value.ToString());
            return memberInfo.GetCustomAttribute<StreamAlarmTypeWarningAttribute>() != null;
        }

        public static StreamAlarmType GetStreamAlarmType([NotNull] this MediaException mediaException)
        {
            return GetStreamAlarmType(mediaException.GetType());
        }

        public static StreamAlarmType GetStreamAlarmType([NotNull] Type mediaExceptionType)
        {
            var memberInfo = typeof(StreamAlarmType)
                .GetFields()
                .SingleOrDefault(fi =>
                {
                    var attribute = fi.GetCustomAttribute<StreamAlarmTypeExceptionAttribute>();
                    var hint = attribute?.ExceptionType;
                    return hint == mediaExceptionType;
                });

            // With no matching field this throws ArgumentException rather than returning a default
            // alarm type.
            if (memberInfo != null && Enum.TryParse(memberInfo.Name, out StreamAlarmType streamAlarmType))
                return streamAlarmType;

            throw new ArgumentException(
                $"{nameof(StreamAlarmType)} is missing for media exception: {mediaExceptionType}",
                nameof(mediaExceptionType));
        }

        public static bool AlwaysIgnoreSendAlarm(this StreamAlarmType value)
        {
            var memberInfo = typeof(StreamAlarmType).GetField(value.ToString());
            return memberInfo?.GetCustomAttribute<AlwaysIgnoreSendAlarmAttribute>() != null;
        }

        public static bool SkipExtendedMessage(this StreamAlarmType value)
        {
            var memberInfo = typeof(StreamAlarmType).GetField(value.ToString());
            return memberInfo?.GetCustomAttribute<SkipExtendedMessageAttribute>() != null;
        }
    }
}
