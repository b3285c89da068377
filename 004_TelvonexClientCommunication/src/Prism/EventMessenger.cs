using System;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;

namespace Telvonex.ClientCommunication.Prism
{
    /// <summary>
    /// <see cref="IEventMessenger"/> over a Prism event aggregator: each message type is one
    /// <see cref="CompositePresentationEvent{TPayload}"/> of that aggregator.
    /// </summary>
    public class EventMessenger : IEventMessenger
    {
        private readonly IEventAggregator eventAggregator;

        public EventMessenger(IEventAggregator eventAggregator)
        {
            this.eventAggregator = eventAggregator;
        }

        /// <summary>Where no aggregator is registered (the ACS client registers none), the messenger keeps its own.</summary>
        public EventMessenger()
            : this(new EventAggregator())
        {
        }

        public void Publish<TEventMessage>(TEventMessage eventMessage)
        {
            GetEvent<TEventMessage>().Publish(eventMessage);
        }

        public void Subscribe<TEventMessage>(Action<TEventMessage> eventHandler)
        {
            GetEvent<TEventMessage>().Subscribe(eventHandler, ThreadOption.PublisherThread, true);
        }

        public void Subscribe<TEventMessage>(Action<TEventMessage> eventHandler, Predicate<TEventMessage> filter)
        {
            GetEvent<TEventMessage>().Subscribe(eventHandler, ThreadOption.PublisherThread, true, filter);
        }

        public void SubscribeOnUIThread<TEventMessage>(Action<TEventMessage> eventHandler)
        {
            GetEvent<TEventMessage>().Subscribe(eventHandler, ThreadOption.UIThread, true);
        }

        public void SubscribeOnUIThread<TEventMessage>(Action<TEventMessage> eventHandler, Predicate<TEventMessage> filter)
        {
            GetEvent<TEventMessage>().Subscribe(eventHandler, ThreadOption.UIThread, true, filter);
        }

        public void Unsubscribe<TEventMessage>(Action<TEventMessage> eventHandler)
        {
            GetEvent<TEventMessage>().Unsubscribe(eventHandler);
        }

        private CompositePresentationEvent<TEventMessage> GetEvent<TEventMessage>()
        {
            return eventAggregator.GetEvent<CompositePresentationEvent<TEventMessage>>();
        }
    }
}
