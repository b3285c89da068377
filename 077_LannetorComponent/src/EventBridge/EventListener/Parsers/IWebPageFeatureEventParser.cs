/*
 * Converts raw event responses into a list of play-announcement events.
 */
using Lannetor.Component.EventBridge.EventListener.Dto;

namespace Lannetor.Component.EventBridge.EventListener.Parsers;

public interface IWebPageFeatureEventParser
{
    List<PlayAnnouncementEvent> ParseEvents(IEnumerable<EventResponseDto> events);
}
