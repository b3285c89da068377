using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Acs.ServiceApi.AsyncApi.Channel;
using Telvonex.Acs.ServiceApi.AsyncApi.Client.RequestHandling;

namespace Telvonex.Acs.ServiceApi.AsyncApi.Subscription
{
    public interface ISubscriber<TChannel>
    {
        /// <summary>
        /// Subscribes to events/commands of type TMessage; disposing the result unsubscribes.
        /// </summary>
        Task<IAsyncDisposable> SubscribeAsync<TCh, TMessage>(IMessageHandler<TCh, TMessage> handler, CancellationToken ct = default)
            where TCh : TChannel;

        /// <summary>
        /// Answers requests of type TRequest; disposing the result unsubscribes.
        /// </summary>
        Task<IAsyncDisposable> SubscribeAsync<TCh, TRequest, TReply>(IRequestHandler<TCh, TRequest, TReply> handler, CancellationToken ct = default)
            where TCh : TChannel;
    }
}
