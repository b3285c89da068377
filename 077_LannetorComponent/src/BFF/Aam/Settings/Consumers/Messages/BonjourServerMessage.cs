/*
 * Bus message that carries a discovered server's details and an AamServerStatus, which
 * BonjourConsumer maps to a WebSocket status.
 */
using Lannetor.Component.BFF.Aam.Settings.Models;
using Lannetor.Component.BFF.Aam.Settings.Dto;

namespace Lannetor.Component.BFF.Aam.Settings.Consumers.Messages;

public class BonjourServerMessage
{
    public required AamServerStatus Status { get; init; }
    public required AamBonjourServerDto Server { get; init; }
}
