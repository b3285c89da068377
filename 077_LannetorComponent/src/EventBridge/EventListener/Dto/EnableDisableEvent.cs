/*
 * Carries a target and a state, both as required text.
 */
using Lannetor.Component.Shared.Enum;

namespace Lannetor.Component.EventBridge.EventListener.Dto;

public class EnableDisableEvent
{
    public required string Target { get; set; }
    public required string State { get; set; }
}
