using System;
using System.Threading;
using System.Threading.Tasks;
using Lannetor.Component.Bus.Messages;
using Lannetor.Component.Core.Cache.Dto;
using Lannetor.Component.Core.AcsLogging.AlarmLogging.Services;
using Lannetor.Component.Core.AcsTriggers.Triggers;
using Lannetor.Component.Telemetry;
using Telvonex.Acs.ServiceApi.AsyncApi.Channel;
using Telvonex.Acs.ServiceApi.AsyncApi.Client;
using Telvonex.Acs.ServiceApi.AsyncApi.Subscription;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.InstanceChanged.V1;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.InstanceChanged.V1.Models;
using MassTransit;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.Core.AcsTriggers.Listener;

public interface IAcsTriggerListener
{
    Task StartAsync(CancellationToken ct);

    Task StopAsync(CancellationToken ct);

    Task HandleMessageAsync(InstanceChangedEventV1 message, CancellationToken ct);

    void OnSubscriptionError(Exception exception);
}
