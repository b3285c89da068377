/*
 * Tells TagsChanged subscribers whether more tag change batches were still queued when the event
 * fired.
 */
using System;

namespace Client.Management.DeviceManagement.List.Tags
{
    public class TagsChangedEventArgs : EventArgs
    {
        public TagsChangedEventArgs(bool hasPendingChanges)
        {
            HasPendingChanges = hasPendingChanges;
        }

        public bool HasPendingChanges { get; private set; }
    }
}
