/*
 * Extends the aggregated cache with observable tag root nodes and a TagsChanged event.
 */
using System;
using System.Collections.ObjectModel;
using Client.Management.Common.AggregatedCache;



namespace Client.Management.WorkspaceCameraManagement.ManagementView.Tags
{
    public interface ITagCache : IAggregatedCache
    {
        event EventHandler<TagsChangedEventArgs> TagsChanged;

        ObservableCollection<Node> RootNodes { get; }
    }
}
