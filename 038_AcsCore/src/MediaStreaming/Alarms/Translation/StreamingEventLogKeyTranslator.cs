/*
 * Turns a logged value into readable text for two alarm keys: event ids become the event type's
 * extended message, and buffer type ids become a resource string. Other keys or non-numeric values
 * give false and null.
 */
using Telvonex.MediaStreaming;
using LogTranslation;
using System;
using WindowsClientApi.Common.LogHandling.Dtos;

namespace AcsCore.MediaStreaming.Alarms.Translation
{
    internal class StreamingEventLogKeyTranslator : ILogKeyTranslator
    {
        public bool TryGetValue(LogKey key, string value, out string description)
        {
            // Both keys need an integer id, so the value is parsed once here, before the branch on
            // key.
            if ((key != LogKey.MediaStreamingAlarmEvent && key != LogKey.MediaStreamingAlarmBufferType) || !int.TryParse(value, out int id))
            {
                description = null;
                return false;
            }

            if (key == LogKey.MediaStreamingAlarmEvent)
            {
                var eventType = (StreamingEventType)id;
                // Casting an int to an enum never fails, so ids with no defined member are
                // rejected here.
                if (!Enum.IsDefined(typeof(StreamingEventType), eventType))
                {
                    description = null;
                    return false;
                }

                description = eventType.GetEventTypeExtendedMessage();
                return true;
            }
            
            switch ((MajorFormat)id)
            {
                case MajorFormat.Audio:
                    description = Properties.Resources.StreamingAlarmBufferType_Audio;
                    break;
                case MajorFormat.Metadata:
                    description = Properties.Resources.StreamingAlarmBufferType_Metadata;
                    break;
                // Unlike events, an unknown buffer type id still succeeds and is described with
                // the Unknown text.
                default:
                    description = Properties.Resources.StreamingAlarmBufferType_Unknown;
                    break;
            }

            return true;
        }
    }
}
