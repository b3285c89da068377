/*
 * Describes one event a device can raise: the topic it belongs to, its display name, the display
 * name of its parent, and three lists of message description items for source, key and data. Every
 * argument passes through Parameter.RequiresNotNull and is then stored as given, so the lists stay
 * the caller's own instances rather than copies.
 */
using System.Collections.Generic;
using Telvonex.Core.Contracts;
namespace Telvonex.Onvif.Events.Properties
{
    public class EventProperty
    {
        public EventProperty(EventTopic eventTopic, string niceName, string parentNiceName, IList<MessageDescriptionItem> source, IList<MessageDescriptionItem> key, IList<MessageDescriptionItem> data)
        {
            Parameter.RequiresNotNull(eventTopic);
            Parameter.RequiresNotNull(niceName);
            Parameter.RequiresNotNull(parentNiceName);
            Parameter.RequiresNotNull(source);
            Parameter.RequiresNotNull(key);
            Parameter.RequiresNotNull(data);

            EventTopic = eventTopic;
            NiceName = niceName;
            ParentNiceName = parentNiceName;
            Source = source;
            Key = key;
            Data = data;
        }

        public EventTopic EventTopic { get; }
        public string NiceName { get; }
        public string ParentNiceName { get; }
        public IList<MessageDescriptionItem> Source { get; }
        public IList<MessageDescriptionItem> Key { get; }
        public IList<MessageDescriptionItem> Data { get; }
    }
}
