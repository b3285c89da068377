// Stand-in for Prism 2's Microsoft.Practices.Composite.Presentation.Events.CompositePresentationEvent<TPayload>:
// publish/subscribe of one payload type on the publisher's thread, the WPF UI thread or the thread pool.
using System;
using System.Threading;
using System.Windows;
using Microsoft.Practices.Composite.Events;

namespace Microsoft.Practices.Composite.Presentation.Events
{
    public class CompositePresentationEvent<TPayload> : EventBase
    {
        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
        {
            Func<object, bool> payloadFilter = payload => filter == null || filter((TPayload)payload);
            return InternalSubscribe(action, Invoker(threadOption), payloadFilter);
        }

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
        {
            return Subscribe(action, threadOption, keepSubscriberReferenceAlive, null);
        }

        public virtual void Publish(TPayload payload)
        {
            InternalPublish(payload);
        }

        public virtual void Unsubscribe(Action<TPayload> subscriber)
        {
            InternalUnsubscribe(subscriber);
        }

        private static Action<Action> Invoker(ThreadOption threadOption)
        {
            switch (threadOption)
            {
                case ThreadOption.UIThread:
                    return call =>
                    {
                        var application = Application.Current;
                        if (application == null || application.Dispatcher.CheckAccess())
                        {
                            call();
                        }
                        else
                        {
                            application.Dispatcher.BeginInvoke(call);
                        }
                    };
                case ThreadOption.BackgroundThread:
                    return call => ThreadPool.QueueUserWorkItem(state => call());
                default:
                    return call => call();
            }
        }
    }
}
