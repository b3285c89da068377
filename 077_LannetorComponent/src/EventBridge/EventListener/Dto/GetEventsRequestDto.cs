/*
 * Asks for a session's events, waiting up to TimeoutInMs: 10000 by default, with an annotated
 * range of 1 to 60000.
 */
using System.ComponentModel.DataAnnotations;

namespace Lannetor.Component.EventBridge.EventListener.Dto;

public class GetEventsRequestDto
{
    public required string SessionId { get; set; }

    [Range(1, 60000, ErrorMessage = "Timeout must be within specified range [1 - 60 000]")]
    public int TimeoutInMs { get; set; } = 10000;
}
