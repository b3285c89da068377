using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using JetBrains.Annotations;
using System;
using System.Linq;
using System.Reflection;
using static System.Runtime.CompilerServices.FormattableStringFactory;

namespace AcsCore.MediaStreaming.Alarms
{
    /// <summary>
    /// Extension methods for <see cref="StreamingEventType"/>.
    /// </summary>
    public static class StreamingEventTypeExtensions
    {
        /// <summary>
        /// Gets the extended message associated with the streaming event.
        /// </summary>
        /// <returns>The extended message associated with the event.</returns>
        public static string GetEventTypeExtendedMessage(this StreamingEventType value)
        {
            // SkipExtendedMessage is checked before AlwaysIgnoreSendEvent, so a field with both
            // attributes returns empty without logging the warning.
            if (value.SkipExtendedMessage())
            {
                return string.Empty;
            }

            if (value.AlwaysIgnoreSendEvent())
            {
                Log.Warn(Create("Stream alarm type '{0}' should not send an alarm", value));
                return string.Empty;
            }

            var stringResourceAttribute = value.GetEventTypeResourceAttribute(); 
            // Returns empty when the field has no resource attribute, or when the resource lookup
            // returns null.
            return stringResourceAttribute?.GetResourceString() ?? string.Empty;
        }

        /// <summary>
        /// Gets the event type resource attribute associated with the streaming event.
        /// </summary>
        /// <returns>The <see cref="StreamingEventTypeResourceAttribute"/></returns>
        [CanBeNull]
        public static StreamingEventTypeResourceAttribute GetEventTypeResourceAttribute(this StreamingEventType value)
        {
            // For a value that is not a declared member, ToString gives a number, so GetField
            // returns null and the method returns null.
            var fi = typeof(StreamingEventType).GetField(value.ToString());
            return fi?.GetCustomAttribute<StreamingEventTypeResourceAttribute>();
        }

        /// <summary>
        /// Is the streaming event type an exception based type
        /// </summary>
        public static bool IsExceptionType(this StreamingEventType value)
        {
            var fi = typeof(StreamingEventType).GetField(value.ToString());
            // Unlike the other lookups, this has no null check, so an undeclared enum value throws
            // NullReferenceException here.
            var attr = fi.GetCustomAttribute<StreamingEventTypeExceptionAttribute>();
            return attr != null;
        }

        /// <summary>
        /// Is the streaming event type a warning based type
        /// </summary>
        public static bool IsWarningType(this StreamingEventType value)
        {
            var fi = typeof(StreamingEventType).GetField(value.ToString());
            var attr = fi.GetCustomAttribute<StreamingEventTypeWarningAttribute>();
            return attr != null;
        }

        /// <summary>
        /// Gets the <see cref="StreamingEventType"/> based on a providen streaming exception
        /// </summary>
        public static StreamingEventType GetStreamingEventType([NotNull] this MediaException mediaException)
        {
            return GetStreamingEventType(mediaException.GetType());
        }

        /// <summary>
        /// Gets the <see cref="StreamingEventType"/> based on a providen streaming exception type
        /// </summary>
        public static StreamingEventType GetStreamingEventType([NotNull] Type mediaExceptionType)
        {
            // The exception type must match exactly; a subclass of the mapped type does not match.
            // SingleOrDefault throws if two fields map to the same type.
            var streamingEventTypeFieldInfo = 
                typeof(StreamingEventType)
                 .GetFields()
                 .SingleOrDefault(fi =>
                 {
                     return fi.GetCustomAttribute<StreamingEventTypeExceptionAttribute>()?.ExceptionType == mediaExceptionType;
                 });

            // Parsing the field name back into the enum turns the FieldInfo into its enum value.
            if (streamingEventTypeFieldInfo != null && Enum.TryParse(streamingEventTypeFieldInfo.Name, out StreamingEventType eventType))
            {
                return eventType;
            }

            throw new ArgumentException($"{nameof(StreamingEventType)} is missing for media exception: {mediaExceptionType}", nameof(mediaExceptionType));
        }

        /// <summary>
        /// Whether the streaming event type should not be sent using analytics.
        /// </summary>
        public static bool AlwaysIgnoreSendEvent(this StreamingEventType value)
        {
            var fi = typeof(StreamingEventType).GetField(value.ToString());
            var neverSendEventAttribute = fi?.GetCustomAttribute<AlwaysIgnoreSendEventAttribute>();
            return neverSendEventAttribute != null;
        }

        /// <summary>
        /// Whether the streaming event type should skip the ExtendedMessage property.
        /// Used when sending an alarm to the cloud.
        /// </summary>
        /// <returns>True if we should skip ExtendedMessage.</returns>
        public static bool SkipExtendedMessage(this StreamingEventType value)
        {
            var fi = typeof(StreamingEventType).GetField(value.ToString());
            var skipExtendedMessageAttribute = fi?.GetCustomAttribute<SkipExtendedMessageAttribute>();
            return skipExtendedMessageAttribute != null;
        }
    }
}
