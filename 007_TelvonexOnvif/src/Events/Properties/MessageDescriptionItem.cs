/*
 * Describes one named item of an event message: its EventType, whether it is state and whether it
 * is optional. Only the name passes through Parameter.RequiresNotNull.
 */
using Telvonex.Core.Contracts;
namespace Telvonex.Onvif.Events.Properties
{
    public class MessageDescriptionItem
    {
        public MessageDescriptionItem(string name, EventType eventType, bool isState, bool isOptional)
        {
            Parameter.RequiresNotNull(name);

            Name = name;
            EventType = eventType;
            IsState = isState;
            IsOptional = isOptional;
        }

        public string Name { get; }
        public EventType EventType { get; }
        public bool IsState { get; }
        public bool IsOptional { get; }
    }
}
