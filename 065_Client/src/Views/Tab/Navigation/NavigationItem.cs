/*
 * A node of the navigation tree that wraps one LayoutItem and exposes its frame and server id.
 * Children live in a concurrent observable collection. Parent is a plain back-reference that
 * whoever builds the tree must set, as ItemHelper does. Display state (expanded, highlighted,
 * navigated-to, tooltip) and the LayoutItem go through the base class's Get/Set. The search and
 * filter methods walk the subtree depth-first, this node before its children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.Cameras.Data;
using Client.Views.Data;

namespace Client.Views.Tab.Navigation
{
    public class NavigationItem : Notifier, IFilterable
    {
        public ConcurrentObservableCollection<NavigationItem> Children { get; } = new ConcurrentObservableCollection<NavigationItem>();

        public NavigationItem(LayoutItem layoutItem, Type owner, string sortProperty = null)
        {
            LayoutItem = layoutItem;
            Owner = owner;
            SortProperty = sortProperty;
        }

        public LayoutItem LayoutItem
        {
            get => Get<LayoutItem>();
            set => Set(value);
        }

        /// <summary>
        /// LayoutItem must be set; ViewFrame and ServerId throw on a null LayoutItem.
        /// </summary>
        public ViewFrame ViewFrame => LayoutItem.ViewFrame;

        public ServerId ServerId => LayoutItem.ServerId;

        /// <summary>
        /// Compares the layout index with the parent's child count, so it relies on indexes running
        /// 0 to n-1 and needs Parent set; with three children, LayoutIndex 2 is last.
        /// </summary>
        public bool IsLastChild => LayoutItem.LayoutIndex == Parent.Children.Count() - 1;

        /// <summary>
        /// True for group and server roots built on a RootViewFrame.
        /// </summary>
        public bool IsRoot => ViewFrame is RootViewFrame;

        public NavigationItem Parent { get; set; }

        public bool IsHighLighted
        {
            get => Get<bool>();
            set => Set(value);
        }

        public Type Owner { get; set; }

        public string SortProperty { get; set; }

        public bool IsExpanded
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsNavigatedTo
        {
            get => Get<bool>();
            set => Set(value);
        }

        public object ToolTip
        {
            get => Get<object>();
            set => Set(value);
        }

        /// <summary>
        /// Expands every ancestor up to the top, but not this item itself.
        /// </summary>
        public void ExpandParents()
        {
            if (Parent == null)
            {
                return;
            }

            Parent.IsExpanded = true;
            Parent.ExpandParents();
        }

        /// <summary>
        /// Pre-order search: this item is tested first, then each child's subtree in order, and the
        /// first match wins; null if none match.
        /// </summary>
        public NavigationItem TryFindItem(Predicate<NavigationItem> predicate)
        {
            if (predicate(this))
            {
                return this;
            }

            foreach (NavigationItem child in Children)
            {
                NavigationItem foundItem = child.TryFindItem(predicate);
                if (foundItem != null)
                {
                    return foundItem;
                }
            }

            return null;
        }

        public NavigationItem TryFindItem(LayoutItem item)
        {
            return TryFindItem(i => i.LayoutItem == item);
        }

        public NavigationItem TryFindItem(CameraModel camera)
        {
            // Only items whose layout item Id is null can match, so camera entries that carry an
            // Id are skipped.
            return TryFindItem(i => i.LayoutItem.Id == null && i.ViewFrame is CameraViewFrame cameraViewFrame && cameraViewFrame.Camera == camera);
        }

        public object[] GetFilterableObjects()
        {
            // Collects this frame's name, then every descendant's name; a missing frame adds a
            // null entry, so filtering an item also matches on names anywhere below it.
            var list = new List<object> { ViewFrame?.Name };

            foreach (NavigationItem child in Children)
            {
                list.AddRange(child.GetFilterableObjects());
            }

            return list.ToArray();
        }
    }
}
