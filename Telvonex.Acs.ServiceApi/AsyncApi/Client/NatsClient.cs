using System;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using NATS.Client;
using Polly;
using Telvonex.Acs.ServiceApi.AsyncApi.Channel;
using Telvonex.Acs.ServiceApi.AsyncApi.Client.RequestHandling;
using Telvonex.Acs.ServiceApi.AsyncApi.Exceptions;
using Telvonex.Acs.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Acs.ServiceApi.AsyncApi.PublisherAndRequester;
using Telvonex.Acs.ServiceApi.AsyncApi.RetrialHandling;
using Telvonex.Acs.ServiceApi.AsyncApi.Subscription;
using Telvonex.Acs.ServiceApi.NatsCommunication.Connection;

namespace Telvonex.Acs.ServiceApi.AsyncApi.Client
{
    /// <summary>
    /// Requests, publishes and subscribes on typed channels over one NATS connection. Payloads are
    /// JSON, the message id and versions travel in headers; a handler's failure is answered with an
    /// error header, which the requester raises as CommunicationException.
    /// </summary>
    public class NatsClient : IOwnerClient, IUserClient
    {
        public static readonly TimeSpan RequestTimeout = TimeSpan.FromSeconds(5);

        private readonly NatsConnector connector;
        private readonly IResiliencePipelineFactory resiliencePipelineFactory;
        private readonly ILogger logger;

        public NatsClient(NatsConnector connector, string name, string account, IResiliencePipelineFactory resiliencePipelineFactory, ILogger logger)
        {
            this.connector = connector;
            this.resiliencePipelineFactory = resiliencePipelineFactory;
            this.logger = logger;
            Name = name;
            Account = account;
        }

        public string Name { get; }

        public string Account { get; }

        public IRequester<TChannel, TRequest, TReply> GetRequester<TChannel, TRequest, TReply>() => new Requester<TChannel, TRequest, TReply>(this);

        public IPublisher<TChannel, TMessage> GetPublisher<TChannel, TMessage>() => new Publisher<TChannel, TMessage>(this);

        public ISubscriber<TChannel> GetSubscriber<TChannel>() => new Subscriber<TChannel>(this);

        public ValueTask DisposeAsync() => connector.DisposeAsync();

        internal Msg CreateMessage<TMessage>(string subject, TMessage payload)
        {
            var msg = new Msg(subject, JsonSerializer.SerializeToUtf8Bytes(payload, ChannelNaming.JsonOptions));
            msg.Header[AcpHeaderNames.MessageId] = ChannelNaming.GetMessageId(typeof(TMessage));
            msg.Header[AcpHeaderNames.MessageVersion] = ChannelNaming.GetMessageVersion(typeof(TMessage));
            msg.Header[AcpHeaderNames.HeaderVersion] = ChannelNaming.GetHeaderVersion(typeof(TMessage));
            msg.Header[AcpHeaderNames.Sender] = Name;
            return msg;
        }

        internal async Task<T> RunAsync<T>(string subject, Func<CancellationToken, Task<T>> action, CancellationToken ct)
        {
            try
            {
                if (resiliencePipelineFactory == null)
                {
                    return await action(ct).ConfigureAwait(false);
                }

                var pipeline = resiliencePipelineFactory.Create(logger, subject);
                return await pipeline.ExecuteAsync(async token => await action(token).ConfigureAwait(false), ct).ConfigureAwait(false);
            }
            catch (NATSConnectionException ex)
            {
                throw new ConnectionException($"No connection for {subject}", ex);
            }
        }

        internal Task<IConnection> GetConnectionAsync(CancellationToken ct) => connector.GetConnectionAsync(ct);

        internal static T Deserialize<T>(Msg msg) => JsonSerializer.Deserialize<T>(msg.Data, ChannelNaming.JsonOptions);

        private sealed class Requester<TChannel, TRequest, TReply> : IRequester<TChannel, TRequest, TReply>
        {
            private readonly NatsClient client;

            public Requester(NatsClient client)
            {
                this.client = client;
            }

            public Task<TReply> RequestAsync(TRequest request, CancellationToken ct = default)
            {
                var subject = ChannelNaming.GetSubject(typeof(TChannel), typeof(TRequest));
                return client.RunAsync(subject, async token =>
                {
                    var connection = await client.GetConnectionAsync(token).ConfigureAwait(false);
                    var reply = await connection.RequestAsync(client.CreateMessage(subject, request), (int)RequestTimeout.TotalMilliseconds, token).ConfigureAwait(false);
                    var error = reply.HasHeaders ? reply.Header[AcpHeaderNames.Error] : null;
                    if (!string.IsNullOrEmpty(error))
                    {
                        throw new CommunicationException($"{subject} failed: {error}");
                    }

                    return Deserialize<TReply>(reply);
                }, ct);
            }
        }

        private sealed class Publisher<TChannel, TMessage> : IPublisher<TChannel, TMessage>
        {
            private readonly NatsClient client;

            public Publisher(NatsClient client)
            {
                this.client = client;
            }

            public Task PublishAsync(TMessage message, CancellationToken ct = default)
            {
                var subject = ChannelNaming.GetSubject(typeof(TChannel), typeof(TMessage));
                return client.RunAsync(subject, async token =>
                {
                    var connection = await client.GetConnectionAsync(token).ConfigureAwait(false);
                    connection.Publish(client.CreateMessage(subject, message));
                    connection.Flush();
                    return true;
                }, ct);
            }
        }

        private sealed class Subscriber<TChannel> : ISubscriber<TChannel>
        {
            private readonly NatsClient client;

            public Subscriber(NatsClient client)
            {
                this.client = client;
            }

            public async Task<IAsyncDisposable> SubscribeAsync<TCh, TMessage>(IMessageHandler<TCh, TMessage> handler, CancellationToken ct = default)
                where TCh : TChannel
            {
                var subject = ChannelNaming.GetSubject(typeof(TCh), typeof(TMessage));
                var connection = await client.GetConnectionAsync(ct).ConfigureAwait(false);
                var subscription = connection.SubscribeAsync(subject, (sender, args) =>
                {
                    try
                    {
                        handler.HandleMessageAsync(Deserialize<TMessage>(args.Message), CancellationToken.None).GetAwaiter().GetResult();
                    }
                    catch (Exception ex)
                    {
                        client.logger.LogError(ex, "Handling {Subject} failed", subject);
                        (handler as INotifySubscriptionError<TCh>)?.OnSubscriptionError(ex);
                    }
                });
                connection.Flush();
                return new Subscription(subscription);
            }

            public async Task<IAsyncDisposable> SubscribeAsync<TCh, TRequest, TReply>(IRequestHandler<TCh, TRequest, TReply> handler, CancellationToken ct = default)
                where TCh : TChannel
            {
                var subject = ChannelNaming.GetSubject(typeof(TCh), typeof(TRequest));
                var connection = await client.GetConnectionAsync(ct).ConfigureAwait(false);
                var subscription = connection.SubscribeAsync(subject, (sender, args) =>
                {
                    Msg answer;
                    try
                    {
                        var reply = handler.HandleRequestAsync(Deserialize<TRequest>(args.Message), CancellationToken.None).GetAwaiter().GetResult();
                        answer = client.CreateMessage(args.Message.Reply, reply);
                    }
                    catch (Exception ex)
                    {
                        client.logger.LogError(ex, "Answering {Subject} failed", subject);
                        (handler as INotifySubscriptionError<TCh>)?.OnSubscriptionError(ex);
                        answer = new Msg(args.Message.Reply, Encoding.UTF8.GetBytes("{}"));
                        answer.Header[AcpHeaderNames.Error] = ex.Message;
                    }

                    if (!string.IsNullOrEmpty(args.Message.Reply))
                    {
                        connection.Publish(answer);
                    }
                });
                connection.Flush();
                return new Subscription(subscription);
            }
        }

        private sealed class Subscription : IAsyncDisposable
        {
            private readonly IAsyncSubscription subscription;

            public Subscription(IAsyncSubscription subscription)
            {
                this.subscription = subscription;
            }

            public ValueTask DisposeAsync()
            {
                if (subscription.IsValid && subscription.Connection.State == ConnState.CONNECTED)
                {
                    subscription.Unsubscribe();
                }

                return default;
            }
        }
    }
}
