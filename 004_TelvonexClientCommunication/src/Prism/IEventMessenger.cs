using System;

namespace Telvonex.ClientCommunication.Prism
{
    /// <summary>
    /// Provides a way to communicate between two disconnected components.
    /// </summary>
    /// <seealso cref="Prism.Events.EventAggregator"/>
    public interface IEventMessenger
    {
        /// <summary>
        /// Publishes an <see cref="IPubSubEvent"/>.
        /// </summary>
        /// <typeparam name="TEventMessage">The type to publish.</typeparam>
        /// <param name="eventMessage">Payload to pass. All the message subscribers will receive the passed message.</param>
        void Publish<TEventMessage>(TEventMessage eventMessage);

        /// <summary>
        /// Subscribes over the <see cref="IPubSubEvent"/>.
        /// </summary>
        /// <typeparam name="TEventMessage">The type to subscribe.</typeparam>
        /// <param name="eventHandler">Action to invoke when <see cref="IMessenger.Publish{TEventMessage}">PubSubEvent.Publish</see> is called.</param>
        void Subscribe<TEventMessage>(Action<TEventMessage> eventHandler);

        /// <summary>
        /// Subscribes over the <see cref="IPubSubEvent"/>.
        /// </summary>
        /// <typeparam name="TEventMessage">The type to subscribe.</typeparam>
        /// <param name="eventHandler">Action to invoke when <see cref="IMessenger.Publish{TEventMessage}">PubSubEvent.Publish</see> is called.</param>
        /// <param name="filter">Filter determines if the eventHandler should be called or not.</param>
        void Subscribe<TEventMessage>(Action<TEventMessage> eventHandler, Predicate<TEventMessage> filter);

        /// <summary>
        /// Subscribes over the <see cref="IPubSubEvent"/> on the UI thread.
        /// </summary>
        /// <typeparam name="TEventMessage">The type to subscribe.</typeparam>
        /// <param name="eventHandler">Action to invoke when <see cref="IMessenger.Publish{TEventMessage}">PubSubEvent.Publish</see> is called.</param>
        void SubscribeOnUIThread<TEventMessage>(Action<TEventMessage> eventHandler);

        /// <summary>
        /// Subscribes over the <see cref="IPubSubEvent"/> on the UI thread.
        /// </summary>
        /// <typeparam name="TEventMessage">The type to subscribe.</typeparam>
        /// <param name="eventHandler">Action to invoke when <see cref="IMessenger.Publish{TEventMessage}">PubSubEvent.Publish</see> is called.</param>
        /// <param name="filter">Filter determines if the eventHandler should be called or not.</param>
        void SubscribeOnUIThread<TEventMessage>(Action<TEventMessage> eventHandler, Predicate<TEventMessage> filter);

        /// <summary>
        /// Removes subscription from the PubSubEvent.
        /// </summary>
        /// <remarks>
        /// Use of System.Action as parameter type is there to prevend unnecessary instantiation of Predicates.
        /// PubSubEvent will convert System.Action implicitly to System.Predicate.
        /// </remarks>
        /// <typeparam name="TEventMessage">The type to unsubscribe.</typeparam>
        /// <param name="eventHandler">Event handler to-be unsubscribed</param>
        void Unsubscribe<TEventMessage>(Action<TEventMessage> eventHandler);
    }
}
