/*
 * Declares an aggregated cache of tag nodes that exposes its root nodes and raises an event when
 * tags change.
 */
using System;
using System.Collections.ObjectModel;
using Client.Management.Common.AggregatedCache;

namespace Client.Management.DeviceManagement.List.Tags
{
    public interface ITagCache : IAggregatedCache
    {
        event EventHandler<TagsChangedEventArgs> TagsChanged;

        ObservableCollection<Node> RootNodes { get; }
    }
}
