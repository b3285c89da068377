using System;
using Telvonex.Acs.ServiceApi.AsyncApi.PublisherAndRequester;
using Telvonex.Acs.ServiceApi.AsyncApi.Subscription;

namespace Telvonex.Acs.ServiceApi.AsyncApi.Client
{
    public interface IClient : IAsyncDisposable
    {
        string Name { get; }

        string Account { get; }

        IRequester<TChannel, TRequest, TReply> GetRequester<TChannel, TRequest, TReply>();

        IPublisher<TChannel, TMessage> GetPublisher<TChannel, TMessage>();

        ISubscriber<TChannel> GetSubscriber<TChannel>();
    }
}
