/*
 * Handles only the streaming alarm type log key, turning a defined integer alarm type into its
 * extended message, which may be empty. Other keys, non-integers and undefined values return false
 * with a null description.
 */
namespace AcsCore.MediaStreaming.Alarms.Translation
{
    using System;
    using LogTranslation;
    using WindowsClientApi.Common.LogHandling.Dtos;

    internal class StreamAlarmTypeTranslator : ILogKeyTranslator
    {
        public bool TryGetValue(LogKey key, string value, out string description)
        {
            if (key != LogKey.GLOBAL_STREAMING_ALARM_STREAMINGALARMTYPE || !int.TryParse(value, out int rawValue))
            {
                description = null;
                return false;
            }

            var streamAlarmType = (StreamAlarmType)rawValue;
            if (!Enum.IsDefined(typeof(StreamAlarmType), streamAlarmType))
            {
                description = null;
                return false;
            }

            description = streamAlarmType.GetAlarmTypeExtendedMessage();
            return true;
        }
    }
}
