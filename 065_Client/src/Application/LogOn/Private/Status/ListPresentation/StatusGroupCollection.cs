namespace Client.Application.LogOn.Private.Status.ListPresentation
{
    using System.Collections;
    using System.Collections.Generic;
    using Telvonex.Core.Contracts;
    using System.Linq;

    /// <summary>
    /// Ordered groups presented as one flat list, with each group's header followed by its items.
    /// </summary>
    internal class StatusGroupCollection : IEnumerable<object>
    {
        private readonly IList<IStatusGroupViewModel> groups;

        public StatusGroupCollection(IEnumerable<IStatusGroupViewModel> initialGroups)
        {
            this.groups = initialGroups.ToList();
        }

        public int TotalCount
        {
            get
            {
                return
                    this.groups.Sum(group => group.TotalCount);
            }
        }

        public object GetGroupOrItemAt(int index)
        {
            Parameter.Requires(index >= 0, "Actual: {0}", index);
            Parameter.Requires(index < this.TotalCount, "Actual: {0}", index);

            // Example: groups with TotalCount 3 and 2. Index 4 skips the first group (start 3),
            // giving local index 1 in the second group, which is its first item.
            var groupStartIndex = 0;
            foreach (var group in this.groups)
            {
                var groupIndex = index - groupStartIndex;
                if (groupIndex < group.TotalCount)
                {
                    return group.GetGroupOrItemAt(groupIndex);
                }

                groupStartIndex += group.TotalCount;
            }

            // Reached only if group counts disagree with TotalCount during the walk.
            throw Asserter.FailException("Could not get item at {0}", index);
        }

        /// <summary>
        /// Inserts a new group starting at or after the specified index
        /// within the various groups in this collection.
        /// </summary>
        /// <param name="index">The index at which to put the new group.</param>
        /// <param name="newGroup">The new group to add to the collection.</param>
        /// <returns>
        /// The index of the new group. This may be the same as given or greater if
        /// there are groups that come before newGroup.
        /// </returns>
        public int InsertGroupAtOrAfter(int index, IStatusGroupViewModel newGroup)
        {
            Parameter.Requires(index >= 0, "Actual: {0}", index);
            Parameter.Requires(index <= this.TotalCount, "Actual: {0}", index);

            // Iterate over groups to find group index and index to insert at
            var startIndex = 0;
            var groupIndex = 0;
            foreach (var group in this.groups)
            {
                // Stops at the first group starting at or after index. Example: TotalCounts 3 and
                // 2 with index 2 insert at list position 1 and return 3, so an index inside a
                // group moves past that group.
                if (startIndex >= index)
                {
                    break;
                }

                startIndex += group.TotalCount;
                ++groupIndex;
            }

            this.groups.Insert(groupIndex, newGroup);
            // This is the flat start index, not the list position used by Insert.
            return startIndex;
        }

        public IStatusGroupViewModel TryFindGroupWithHeader(string groupName)
        {
            // First group whose header matches by ordinal string equality; null if none.
            return this.groups.FirstOrDefault(g => g.GroupHeader == groupName);
        }

        public IStatusGroupViewModel TryFindGroupWithItem(IStatusItemViewModel item)
        {
            return this.groups.FirstOrDefault(group => group.Contains(item));
        }

        public int IndexOf(IStatusGroupViewModel groupToFind)
        {
            var startIndex = 0;
            foreach (var group in this.groups)
            {
                if (group == groupToFind)
                {
                    return startIndex;
                }

                startIndex += group.TotalCount;
            }

            // -1 when the group is not in this collection.
            return -1;
        }

        public void Remove(IStatusGroupViewModel group)
        {
            this.groups.Remove(group);
        }

        public IEnumerator<object> GetEnumerator()
        {
            return this.groups.Flatten().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
