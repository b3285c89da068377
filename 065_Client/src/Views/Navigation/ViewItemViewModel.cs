using System.Collections.Generic;
using System.Linq;
using Client.Common.UI;
using Client.LiveView.Views.Data;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
using Client.Views.Navigation.Private;

namespace Client.Views.Navigation
{
    /// <summary>
    /// Saved view layout entry in a tree; filter text and selection rules apply to the item and its
    /// whole subtree.
    /// </summary>
    public class ViewItemViewModel : ViewModelBase, IFilterableTreeViewItem, IFilterable
    {
        public ViewItemViewModel(ViewFrame frame, LayoutItem layoutItem)
        {
            Children = new ConcurrentObservableCollection<ViewItemViewModel> { IsBatched = false };
            // With no layout item a root layout item is made for the frame, so LayoutItem is never
            // null after construction.
            LayoutItem = layoutItem ?? new RootLayoutItem(frame, true);
        }

        /// <summary>
        /// The LayoutItem associated with this view item.
        /// </summary>
        public LayoutItem LayoutItem
        {
            get { return Get<LayoutItem>(); }
            set { Set(value); }
        }

        /// <summary>
        /// The ViewFrame of the layout item of this view item. Null if no layout item.
        /// </summary>
        public ViewFrame ViewFrame
        {
            // Explicitly exposing the viewframe allows for clear intention 
            // when retrieving the frame from the VM instead of asking the
            // layout item it self.
            // ViewFrame is the main entity of the view is the intent here
            get { return LayoutItem?.ViewFrame; }
        }

        /// <summary>
        /// Parent view item.
        /// </summary>
        public ViewItemViewModel Parent { get; set; }

        /// <summary>
        /// Child items.
        /// </summary>
        public ConcurrentObservableCollection<ViewItemViewModel> Children { get; set; }

        IEnumerable<IFilterableTreeViewItem> IFilterableTreeViewItem.Children => Children;

        public bool IsHighLighted
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public bool IsExpanded
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public bool IsExcluded
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public bool IsMultiSelected
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public bool IsSelected
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Makes sure to mark this view item and its children as NOT selected if it
        /// has been marked as excluded (by having user set a filter).
        /// </summary>
        public void UpdateSelection()
        {
            // Only multi-selection is cleared here; IsSelected is left as it is, and exclusion
            // itself is never reset.
            if (IsExcluded)
            {
                IsMultiSelected = false;
            }

            // run recursively through all children
            foreach (var child in Children)
            {
                // Children are visited even when the parent is not excluded, since each child
                // carries its own IsExcluded flag.
                child.UpdateSelection();
            }
        }

        public object[] GetFilterableObjects()
        {
            // The own name comes first and may be null when there is no frame; each descendant's
            // names follow depth-first, so a parent matches the filter when any descendant does.
            var list = new List<object> { ViewFrame?.Name };
            foreach (var child in Children)
            {
                list.AddRange(child.GetFilterableObjects());
            }

            return list.ToArray();
        }
    }
}
