/*
 * Turns a sequence of raw event responses into one ComponentEvents result.
 */
using Lannetor.Component.EventBridge.EventListener.Dto;

namespace Lannetor.Component.EventBridge.EventListener.Parsers;

public interface IPluginActionEventParser
{
    ComponentEvents ParseEvents(IEnumerable<EventResponseDto> events);
}
