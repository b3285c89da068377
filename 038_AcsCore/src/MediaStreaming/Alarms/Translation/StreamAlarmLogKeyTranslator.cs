/*
 * Translates two streaming alarm log keys into text. An alarm type value becomes its extended
 * message, and a buffer type value, read as a MajorFormat, becomes a localized audio, metadata or
 * unknown label. Other keys, non-integer values and undefined alarm types return false.
 */
namespace AcsCore.MediaStreaming.Alarms.Translation
{
    using System;
    using AcsCore.Properties;
    using Telvonex.MediaStreaming;
    using LogTranslation;
    using WindowsClientApi.Common.LogHandling.Dtos;

    internal class StreamAlarmLogKeyTranslator : ILogKeyTranslator
    {
        public bool TryGetValue(LogKey key, string value, out string description)
        {
            if ((key != LogKey.GLOBAL_STREAMING_ALARM_STREAMINGALARMTYPE && key != LogKey.GLOBAL_STREAMING_ALARM_BUFFERTYPE) ||
                !int.TryParse(value, out int rawValue))
            {
                description = null;
                return false;
            }

            if (key == LogKey.GLOBAL_STREAMING_ALARM_STREAMINGALARMTYPE)
            {
                var streamAlarmType = (StreamAlarmType)rawValue;
                if (!Enum.IsDefined(typeof(StreamAlarmType), streamAlarmType))
                {
                    description = null;
                    return false;
                }

                description = streamAlarmType.GetAlarmTypeExtendedMessage();
                return true;
            }

            // Unlike the alarm type branch, any integer is accepted here: a number that is neither
            // Audio nor Metadata, defined or not, yields the Unknown label and true.
            var majorFormat = (MajorFormat)rawValue;
            switch (majorFormat)
            {
                case MajorFormat.Audio:
                    description = Resources.StreamingAlarmBufferType_Audio;
                    return true;
                case MajorFormat.Metadata:
                    description = Resources.StreamingAlarmBufferType_Metadata;
                    return true;
            }

            description = Resources.StreamingAlarmBufferType_Unknown;
            return true;
        }
    }
}
