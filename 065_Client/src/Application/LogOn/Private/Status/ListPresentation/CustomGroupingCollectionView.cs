namespace Client.Application.LogOn.Private.Status.ListPresentation
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Windows.Data;
    using Telvonex.Core.Contracts;

    /// <summary>
    /// A <see cref="CollectionView"/> that supports custom grouping that is not based on
    /// <see cref="PropertyGroupDescription"/>.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1010:CollectionsShouldImplementGenericInterface", Justification = "The base class is non-generic")]
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix", Justification = "Suffix reflects name of base class, this is a view of a collection")]
    internal class CustomGroupingCollectionView : ListCollectionView, ICustomGroupingCollectionView
    {
        /// <summary>
        /// Builds a group view model from parameters; used both at start and when an item needs a
        /// new group.
        /// </summary>
        private readonly Func<StatusGroupViewModelParameters, IStatusGroupViewModel> statusGroupViewModelProvider;
        private StatusGroupCollection statusGroupCollection;

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomGroupingCollectionView"/> class.
        /// </summary>
        public CustomGroupingCollectionView(Func<StatusGroupViewModelParameters, IStatusGroupViewModel> statusGroupViewModelProvider, IList items)
            : base(items)
        {
            this.statusGroupViewModelProvider = statusGroupViewModelProvider;
            // Groups must exist before Count, GetItemAt or enumeration are used, because all three
            // read statusGroupCollection.
            this.InitializeGroups(items.Cast<IStatusItemViewModel>());
        }

        /// <summary>
        /// Gets the number of status group view model and item view models that are in the "list".
        /// </summary>
        public override int Count
        {
            // Flat count of group headers plus items. Example: groups with 2 and 3 items give 3 +
            // 4 = 7.
            get { return this.statusGroupCollection.TotalCount; }
        }

        /// <summary>
        /// Gets the group at the specified index or the given item located at the
        /// specified index within the custom grouping
        /// </summary>
        /// <param name="index">
        /// The zero-based index in the custom grouping.
        /// This index represents the entire collection of groups and given item.
        /// It doesn't only represent a relative position within a group.
        /// </param>
        /// <returns>An <see cref="IStatusGroupViewModel"/> group or a <see cref="IStatusItemViewModel"/> item.</returns>
        public override object GetItemAt(int index)
        {
            return this.statusGroupCollection.GetGroupOrItemAt(index);
        }

        /// <summary>
        /// Source events carry indices into the source list, so they are translated into flat
        /// grouped indices before reaching the base.
        /// </summary>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs args)
        {
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Single() allows only one item per Add or Remove event; multi-item changes
                    // throw.
                    var newItem = args.NewItems.Cast<IStatusItemViewModel>().Single();
                    // NewStartingIndex is a source-list index, used only as a placement hint for a
                    // new group.
                    this.AddItemToGroup(newItem, args.NewStartingIndex);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    var itemToRemove = args.OldItems.Cast<IStatusItemViewModel>().Single();
                    this.RemoveItemFromGroup(itemToRemove);
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // Groups are rebuilt from the whole source list before the Reset is forwarded.
                    this.InitializeGroups(this.InternalList.Cast<IStatusItemViewModel>());
                    base.OnCollectionChanged(args);
                    break;
                default:
                    // Move and Replace are not supported.
                    throw Asserter.FailException("Unhandled action: {0}", args.Action);
            }
        }

        protected override IEnumerator GetEnumerator()
        {
            return this.statusGroupCollection.GetEnumerator();
        }

        private void AddItemToGroup(IStatusItemViewModel item, int index)
        {
            // Groups are matched by header string only, while InitializeGroups keys on header and
            // status code together.
            var group = this.statusGroupCollection.TryFindGroupWithHeader(item.StatusCodeString);
            int groupIndex;
            if (group == null)
            {
                var parameters = new StatusGroupViewModelParameters(
                    this,
                    item.StatusCodeString,
                    item.ServerStatus.StatusCode,
                    new[] { item });
                group = this.statusGroupViewModelProvider(parameters);
                // Returns the group's flat start index, which is the header's position in the
                // view.
                groupIndex = this.statusGroupCollection.InsertGroupAtOrAfter(index, group);

                // New group, the view has to be notified about this, otherwise it won't
                // know that new items exist.
                this.NotifyBaseCollectionChanged(NotifyCollectionChangedAction.Add, group, groupIndex);
            }
            else
            {
                groupIndex = this.statusGroupCollection.IndexOf(group);
                group.Add(item);
            }

            // Compute index of item
            var itemIndex = groupIndex + group.TotalCount - 1;
            this.NotifyBaseCollectionChanged(NotifyCollectionChangedAction.Add, item, itemIndex);
        }

        private void RemoveItemFromGroup(IStatusItemViewModel item)
        {
            var group = this.statusGroupCollection.TryFindGroupWithItem(item);
            // Both indices are taken before removal, because removal shifts them.
            var groupIndex = this.statusGroupCollection.IndexOf(group);
            var itemIndex = groupIndex + group.IndexOf(item);

            group.Remove(item);

            // Notify about updated item index, this is very important
            // as it makes sure UI elements move between groups correctly.
            this.NotifyBaseCollectionChanged(NotifyCollectionChangedAction.Remove, item, itemIndex);

            // The item is reported first; the now-empty group is then dropped at its header index,
            // which is still valid.
            if (group.ItemsCount != 0)
            {
                return;
            }

            this.statusGroupCollection.Remove(group);
            this.NotifyBaseCollectionChanged(NotifyCollectionChangedAction.Remove, group, groupIndex);
        }

        private void InitializeGroups(IEnumerable<IStatusItemViewModel> items)
        {
            var groups = items
                .GroupBy(item => new { item.StatusCodeString, item.ServerStatus.StatusCode })
                .Select(
                    grouping =>
                    {
                        var parameters =
                            new StatusGroupViewModelParameters(
                                this,
                                grouping.Key.StatusCodeString,
                                grouping.Key.StatusCode,
                                grouping.ToList());
                        return this.statusGroupViewModelProvider(parameters);
                    });
            // Replaces all groups. New group view models take their expanded state from their
            // items.
            this.statusGroupCollection = new StatusGroupCollection(groups);
        }

        private void NotifyBaseCollectionChanged(NotifyCollectionChangedAction action, object item, int index)
        {
            // Single-item event whose index is in the flat list of headers and items.
            var eventArgs = new NotifyCollectionChangedEventArgs(action, new[] { item }, index);
            base.OnCollectionChanged(eventArgs);
        }
    }
}
