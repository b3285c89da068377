// Stand-in for Prism 2's Microsoft.Practices.Composite.Events.EventAggregator: one event instance per event type.
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.Composite.Events
{
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> events = new Dictionary<Type, EventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (events)
            {
                EventBase existing;
                if (!events.TryGetValue(typeof(TEventType), out existing))
                {
                    existing = new TEventType();
                    events[typeof(TEventType)] = existing;
                }

                return (TEventType)existing;
            }
        }
    }
}
