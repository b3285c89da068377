/*
 * Message for pinging the NATS system; it has no fields.
 */
using Telvonex.Acs.ServiceApi.AsyncApi.Annotations;
using Telvonex.Acs.ServiceApi.AsyncApi.MessageHeader;

namespace NatsAdmin.NatsBroker.Monitoring.NatsSystem.Models;

[MessageId("systemPingRequest")]
[MessageVersion("0.0.0")]
[HeaderVersion("1.0.0")]
public record SystemPingRequest;
