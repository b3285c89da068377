// Stand-in for Prism 2's Microsoft.Practices.Composite.Events.EventBase: the subscription list of one event.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Practices.Composite.Events
{
    public abstract class EventBase
    {
        private readonly List<Subscription> subscriptions = new List<Subscription>();

        protected SubscriptionToken InternalSubscribe(Delegate handler, Action<Action> invoker, Func<object, bool> filter)
        {
            var subscription = new Subscription(handler, invoker, filter);
            lock (subscriptions)
            {
                subscriptions.Add(subscription);
            }

            return subscription.Token;
        }

        /// <summary>Each subscriber whose filter passes gets the payload, through its own thread option.</summary>
        protected void InternalPublish(object payload)
        {
            Subscription[] current;
            lock (subscriptions)
            {
                current = subscriptions.ToArray();
            }

            foreach (var subscription in current)
            {
                if (subscription.Filter(payload))
                {
                    subscription.Invoker(() => subscription.Handler.DynamicInvoke(payload));
                }
            }
        }

        protected void InternalUnsubscribe(Delegate handler)
        {
            lock (subscriptions)
            {
                var subscription = subscriptions.FirstOrDefault(s => s.Handler.Equals(handler));
                if (subscription != null)
                {
                    subscriptions.Remove(subscription);
                }
            }
        }

        private sealed class Subscription
        {
            public Subscription(Delegate handler, Action<Action> invoker, Func<object, bool> filter)
            {
                Handler = handler;
                Invoker = invoker;
                Filter = filter;
                Token = new SubscriptionToken();
            }

            public Delegate Handler { get; }
            public Action<Action> Invoker { get; }
            public Func<object, bool> Filter { get; }
            public SubscriptionToken Token { get; }
        }
    }
}
