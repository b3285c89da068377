/*
 * Message for asking the NATS broker to reload its configuration; it carries no fields.
 */
using Telvonex.Acs.ServiceApi.AsyncApi.Annotations;
using Telvonex.Acs.ServiceApi.AsyncApi.MessageHeader;

namespace NatsAdmin.NatsBroker.Monitoring.NatsSystem.Models;

[MessageId("systemConfigurationReloadRequest")]
[MessageVersion("0.0.0")]
[HeaderVersion("1.0.0")]
public record SystemConfigurationReloadRequest;
