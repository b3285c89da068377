/*
 * Forwards a server event to the shared event messenger under its run-time type, so handlers for a
 * concrete event class receive it, not only handlers for the ServerEventArgs base type. Publish
 * builds a closed generic call to the private helper by reflection, invokes it, and unwraps any
 * exception the helper throws.
 */
using Telvonex.ClientCommunication.Prism;
using System;
using System.Reflection;
using CA.Core.Threading;
using WindowsClientApi.Common;

namespace Telvonex.ClientCommunication.Connection.Private.EventHandling
{
    internal class ServerEventMessenger : IServerEventMessenger
    {
        private readonly IEventMessenger eventMessenger;

        public ServerEventMessenger(IEventMessenger eventMessenger)
        {
            this.eventMessenger = eventMessenger;
        }

        public void Publish(ServerEventArgs serverEvent)
        {
            try
            {
                // Call PublishTypedEvent<ServerEventType> for the actual type at run time (because otherwise PublishTypedEvent(ServerEventArgs) will be called which doesn't make sense)
                var publishTypedEvent = GetType().GetMethod(nameof(PublishTypedEventHelper), BindingFlags.NonPublic | BindingFlags.Instance);
                if (publishTypedEvent == null)
                {
                    throw new InvalidOperationException($"The {nameof(PublishTypedEventHelper)}() method was not found via reflection. Probably a obfuscation error, or the method name has been renamed.");
                }
                // A null serverEvent fails here with NullReferenceException, before anything is
                // published.
                var serverEventType = serverEvent.GetType();
                // Binds TServerEventType to the concrete class of serverEvent, so the helper's
                // call to eventMessenger.Publish sees that class as its static type.
                var typedPublishTypedEvent = publishTypedEvent.MakeGenericMethod(serverEventType);
                typedPublishTypedEvent.Invoke(this, new object[] { serverEvent });
            }
            catch (TargetInvocationException ex)
            {
                // Invoke wraps whatever the helper throws in TargetInvocationException; the inner
                // exception is rethrown so callers catch the messenger's own exception type.
                var innerException = ex.InnerException;
                ExceptionHelper.PreserveStackTrace(innerException);
                throw innerException;
            }
        }

        /// <summary>
        /// Invoked only through reflection from Publish, which finds it by name, non-public and
        /// instance; its name, visibility and single generic parameter must keep matching that
        /// lookup.
        /// </summary>
        [Obfuscation(Exclude = true)]
        private void PublishTypedEventHelper<TServerEventType>(TServerEventType serverEvent)
        {
            eventMessenger.Publish(serverEvent);
        }
    }
}
