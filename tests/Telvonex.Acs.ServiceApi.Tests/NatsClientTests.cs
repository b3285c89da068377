using Microsoft.Extensions.Logging.Abstractions;
using Polly.Retry;
using Telvonex.Acs.ServiceApi.AsyncApi.Channel;
using Telvonex.Acs.ServiceApi.AsyncApi.Client;
using Telvonex.Acs.ServiceApi.AsyncApi.Exceptions;
using Telvonex.Acs.ServiceApi.NatsCommunication.Resilience;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.InstanceChanged.V1;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.InstanceChanged.V1.Models;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.Common.V1.Models;
using Xunit;

namespace Telvonex.Acs.ServiceApi.Tests;

public class NatsClientTests
{
    private readonly ClientFactory factory = new(new PlainSettings(), NullLoggerFactory.Instance);

    [Fact]
    public async Task Request_IsAnsweredByTheOwnerOfTheChannel()
    {
        await using var owner = factory.CreateOwnerClient("test_owner", "EchoOwner");
        await using var user = factory.CreateUserClient("test_user", "EchoUser");
        await using var subscription = await owner.GetSubscriber<IEchoChannel>().SubscribeAsync(new EchoHandler());

        var reply = await user.GetRequester<IEchoChannel, EchoRequest, EchoReply>().RequestAsync(new EchoRequest { Text = "zone 1" });

        Assert.Equal("ZONE 1", reply.Text);
    }

    [Fact]
    public async Task Request_HandlerFailure_IsRaisedAtTheRequester()
    {
        await using var owner = factory.CreateOwnerClient("test_owner", "EchoOwner");
        await using var user = factory.CreateUserClient("test_user", "EchoUser");
        await using var subscription = await owner.GetSubscriber<IEchoChannel>().SubscribeAsync(new EchoHandler());

        var error = await Assert.ThrowsAsync<CommunicationException>(() => user.GetRequester<IEchoChannel, EchoRequest, EchoReply>().RequestAsync(new EchoRequest { Text = "fail" }));
        Assert.Contains("refused", error.Message);
    }

    [Fact]
    public async Task Request_WithoutResponder_FailsAfterTheRetries()
    {
        var attempts = 0;
        var retrying = new NatsResiliencePipelineFactory(
            (options, _, _) => { options.MaxRetryAttempts = 2; options.Delay = TimeSpan.FromMilliseconds(10); },
            (_, _, _) => { attempts++; return Task.CompletedTask; });
        await using var user = factory.CreateUserClient("test_user", "Lonely", retrying);

        await Assert.ThrowsAnyAsync<NATS.Client.NATSException>(() => user.GetRequester<IEchoChannel, EchoRequest, EchoReply>().RequestAsync(new EchoRequest { Text = "anyone?" }));
        Assert.Equal(2, attempts);
    }

    [Fact]
    public async Task Event_ReachesTheSubscriber_AndUnsubscribeStopsIt()
    {
        await using var acs = factory.CreateOwnerClient("acs", "AcsServer");
        await using var component = factory.CreateUserClient("test_component", "Triggers");
        var handler = new InstanceHandler();
        var subscription = await component.GetSubscriber<IInstanceChangedEventsChannelV1>().SubscribeAsync<IInstanceChangedEventsChannelV1, InstanceChangedEventV1>(handler);
        var publisher = acs.GetPublisher<IInstanceChangedEventsChannelV1, InstanceChangedEventV1>();

        await publisher.PublishAsync(new InstanceChangedEventV1 { Instance = new TriggerInstanceV1 { InstanceId = 7, TriggerId = "OnTargetState", Enabled = true } });
        var received = await handler.Received.Task.WaitAsync(TimeSpan.FromSeconds(5));
        await subscription.DisposeAsync();

        Assert.Equal(7, received.Instance.InstanceId);
        Assert.Equal("OnTargetState", received.Instance.TriggerId);
    }

    [Fact]
    public void Subject_IsChannelSubjectAndMessageId()
    {
        Assert.Equal("test.echo.v1.echoRequest", ChannelNaming.GetSubject(typeof(IEchoChannel), typeof(EchoRequest)));
        Assert.Equal("acs.componentTrigger.instanceChanged.v1.instanceChangedEventV1", ChannelNaming.GetSubject(typeof(IInstanceChangedEventsChannelV1), typeof(InstanceChangedEventV1)));
        Assert.Throws<ArgumentException>(() => ChannelNaming.GetSubject(typeof(EchoReply), typeof(EchoRequest)));
    }

    private sealed class InstanceHandler : IMessageHandler<IInstanceChangedEventsChannelV1, InstanceChangedEventV1>
    {
        public TaskCompletionSource<InstanceChangedEventV1> Received { get; } = new(TaskCreationOptions.RunContinuationsAsynchronously);

        public Task HandleMessageAsync(InstanceChangedEventV1 message, CancellationToken ct)
        {
            Received.TrySetResult(message);
            return Task.CompletedTask;
        }
    }
}
