/*
 * Carries only a session id, the field GetEventsRequestDto requires.
 */
namespace Lannetor.Component.EventBridge.EventListener.Dto;

public class GetEventsSessionResponseDto
{
    public required string SessionId { get; set; }
}
