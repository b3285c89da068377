// Stand-in for Prism 2's Microsoft.Practices.Composite.Events.IEventAggregator.
namespace Microsoft.Practices.Composite.Events
{
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }
}
