namespace Client.Application.LogOn.Private.Status.ListPresentation
{
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using Telvonex.Core.Contracts;
    using Telvonex.UI.Mvvm;

    internal class StatusGroupViewModel : ViewModelBase, IStatusGroupViewModel
    {
        private readonly ICollectionView owner;
        private readonly string groupHeader;
        private readonly ServerStatusCode statusCode;
        private readonly IList<IStatusItemViewModel> items;
        private bool isGroupExpanded;

        public StatusGroupViewModel(StatusGroupViewModelParameters parameters)
        {
            this.owner = parameters.Owner;
            this.groupHeader = parameters.GroupHeader;
            this.statusCode = parameters.StatusCode;
            this.items = parameters.InitialItems.ToList();

            // Determine initial value by iterating our items, in the unlikely event
            // that items within former group collapse this group will also collapse.
            this.isGroupExpanded = this.items.Any(item => item.IsGroupExpanded);

            // Make sure items get the same value as this group.
            foreach (var item in this.items)
            {
                item.IsGroupExpanded = this.isGroupExpanded;
            }
        }

        public string GroupHeader
        {
            get { return this.groupHeader; }
        }

        public ServerStatusImage StatusImage
        {
            get
            {
                // Any status code not listed shows the error image.
                switch (this.statusCode)
                {
                    case ServerStatusCode.Disconnected:
                        return ServerStatusImage.Disconnected;
                    case ServerStatusCode.Connected:
                        return ServerStatusImage.Connected;
                    case ServerStatusCode.Reconnecting:
                    case ServerStatusCode.Disconnecting:
                    case ServerStatusCode.LogOnStarting:
                        return ServerStatusImage.Working;
                    default:
                        return ServerStatusImage.Error;
                }
            }
        }

        public bool IsGroupExpanded
        {
            get
            {
                return this.isGroupExpanded;
            }

            set
            {
                // An unchanged value returns early, so no refresh or notification happens.
                if (this.isGroupExpanded == value)
                {
                    return;
                }

                this.isGroupExpanded = value;
                if (this.items.Any())
                {
                    // Deferred refresh for items so that changes are only notified once
                    using (this.owner.DeferRefresh())
                    {
                        foreach (var item in this.items)
                        {
                            item.IsGroupExpanded = value;
                        }
                    }

                    this.owner.Refresh();
                }

                // Notifies every property, not just IsGroupExpanded.
                this.NotifyAllPropertiesChanged();
            }
        }

        public int ItemsCount
        {
            get { return this.items.Count; }
        }

        /// <summary>
        /// Gets the number of group headers where each header counts as one plus the number of items
        /// within them.
        /// </summary>
        public int TotalCount
        {
            // The header counts as one even when the group is empty. Example: 3 items give 4.
            get { return this.items.Count + 1; }
        }

        public void Add(IStatusItemViewModel item)
        {
            Parameter.RequiresNotNull(item);

            // A new item takes the group's expanded state before it is added.
            item.IsGroupExpanded = this.IsGroupExpanded;
            this.items.Add(item);
            this.NotifyAllPropertiesChanged();
        }

        public object GetGroupOrItemAt(int index)
        {
            Parameter.Requires(index >= 0, "Actual: {0}", index);
            // Index 0 is the header; index n is items[n - 1].
            Parameter.Requires(index < this.TotalCount, "Actual: {0}", index);

            // If index is zero then this object is the header for this group
            return index == 0 ? (object)this : this.items[index - 1];
        }

        public bool Contains(IStatusItemViewModel item)
        {
            return this.items.Contains(item);
        }

        public void Remove(IStatusItemViewModel item)
        {
            Parameter.RequiresNotNull(item);

            this.items.Remove(item);
            this.NotifyAllPropertiesChanged();
        }

        public int IndexOf(IStatusItemViewModel item)
        {
            // We add 1 to the index because the group header ( this )
            // counts as 1 in the collection.
            var result = this.items.IndexOf(item);
            // Adds one for the header and keeps -1 for a missing item. Example: the first item
            // gives 1.
            return result != -1 ? result + 1 : result;
        }

        public IEnumerator<object> GetEnumerator()
        {
            // The header comes first, which matches index 0 in GetGroupOrItemAt.
            yield return this;

            foreach (var item in this.items)
            {
                yield return item;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
