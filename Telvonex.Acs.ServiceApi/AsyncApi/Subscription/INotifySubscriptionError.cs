using System;

namespace Telvonex.Acs.ServiceApi.AsyncApi.Subscription
{
    /// <summary>
    /// A handler implementing this hears of messages that could not be read or handled.
    /// </summary>
    public interface INotifySubscriptionError<TChannel>
    {
        void OnSubscriptionError(Exception exception);
    }
}
