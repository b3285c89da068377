/*
 * Handles only the alarm event key. It parses the value as an integer, checks that it names a
 * defined StreamingEventType, and returns that type's extended message; anything else yields false
 * with null.
 */
using LogTranslation;
using System;
using WindowsClientApi.Common.LogHandling.Dtos;

namespace AcsCore.MediaStreaming.Alarms.Translation
{
    internal class StreamingEventTypeTranslator : ILogKeyTranslator
    {
        public bool TryGetValue(LogKey key, string value, out string description)
        {
            if ((key != LogKey.MediaStreamingAlarmEvent) || !int.TryParse(value, out int eventTypeId))
            {
                description = null;
                return false;
            }
            var eventType = (StreamingEventType)eventTypeId;
            // The cast accepts any int, so this check keeps undefined ids from reaching the
            // message lookup.
            if (!Enum.IsDefined(typeof(StreamingEventType), eventType))
            {
                description = null;
                return false;
            }

            description = eventType.GetEventTypeExtendedMessage();
            return true;
        }
    }
}
