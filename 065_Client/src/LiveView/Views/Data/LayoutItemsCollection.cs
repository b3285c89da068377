namespace Client.LiveView.Views.Data
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
    using WindowsClientApi.Video;

    /// <summary>
    /// This class manages the layout collection 'items' and is an ObservableCollection
    /// </summary>
    public class LayoutItemsCollection : ConcurrentObservableCollection<LayoutItem>
    {
        /// <summary>
        /// Gets the first free index for placing a <see cref="ViewFrame"/> in a view.
        /// Empty layout slots with null as the ViewFrame value is considered being free.
        /// </summary>
        /// <returns> An integer representing the index, if no space was found -1 is returned. </returns>
        public int FirstFreeIndex
        {
            // A slot counts as free when its ViewFrame is null; the first such slot in collection
            // order wins, so call Sort first if order should follow the layout index.
            get
            {
                foreach (var layoutItem in this)
                {
                    if (layoutItem.ViewFrame == null)
                    {
                        // IndexOf scans the collection a second time, so this getter costs up to
                        // two passes over the items.
                        return IndexOf(layoutItem);
                    }
                }

                // No free space found.
                return -1;
            }
        }

        /// <summary>
        /// Finds item in list and returns its closest sibling. Last item in list will return
        /// the item before and an only item will return null. If item is null the sibling will
        /// be the first item in the list. </summary>
        /// <param name="item"> The item. </param>
        /// <param name="list">The list that the item is part of.</param>
        /// <returns> Closest sibling. </returns>
        public static object GetClosestSiblingInList(object item, IList list)
        {
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }

            if (list.Count == 0)
            {
                return null;
            }

            if (item == null)
            {
                return list[0];
            }

            // An item that is not in the list gives -1 here, so the check below returns list[0]
            // when the list is not empty.
            var currentIndex = list.IndexOf(item);
            // The next sibling is preferred; for example, with three items, index 1 gives index 2.
            if (currentIndex + 1 < list.Count)
            {
                return list[currentIndex + 1];
            }

            // This is reached only when the item is last, so the previous item is returned; a
            // single-item list falls through to null.
            if (currentIndex > 0)
            {
                return list[currentIndex - 1];
            }
            
            return null;
        }

        /// <summary>
        /// Gets a LayoutItem by the provided <see cref="ViewFrame"/>.
        /// </summary>
        /// <param name="viewFrame"> the viewframe. </param>
        /// <returns> LayoutItemDO. </returns>
        public LayoutItem GetLayoutItemDO(ViewFrame viewFrame)
        {
            foreach (var layoutItemDo in this)
            {
                // This compares references, so a ViewFrame that is equal in content but is a
                // different instance does not match.
                if (layoutItemDo.ViewFrame == viewFrame)
                {
                    return layoutItemDo;
                }
            }

            return null;
        }
    
        /// <summary>
        /// Gets a LayoutItem by the provided <see cref="LayoutItem.Id"/>.
        /// </summary>
        /// <param name="id"> the layout item id. </param>
        /// <returns> LayoutItem. </returns>
        public LayoutItem GetById(int id)
        {
            foreach (var layoutItemDo in this)
            {
                // Items with no Id, such as ones not yet stored, never match any id.
                if (layoutItemDo.Id.HasValue && layoutItemDo.Id.Value == id)
                {
                    return layoutItemDo;
                }
            }

            return null;
        }

        /// <summary>
        /// Sorts the layout items according to the current index property.
        /// </summary>
        public void Sort()
        {
            // The items are copied first, because Clear below empties the collection being sorted.
            var collectionList = new List<LayoutItem>(this);
            collectionList.Sort(LayoutItem.CompareLayoutIndex);

            // Clear followed by Add raises a reset and then one add notification per item, not a
            // move notification.
            Clear();
            foreach (var item in collectionList)
            {
                Add(item);
            }
        }

        /// <summary>
        /// The add range.
        /// </summary>
        /// <param name="list"> The list. </param>
        /// <exception cref="ArgumentNullException"> is thrown when arg 'list' is a null reference. </exception>
        public void AddRange(IList list)
        {
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }

            // The cast happens per element, so an element that is not a LayoutItem throws
            // InvalidCastException after the earlier elements have already been added.
            foreach (LayoutItem layoutItem in list)
            {
                Add(layoutItem);
            }
        }

        /// <summary>
        /// Checks if the item in the <see cref="LayoutItemsCollection"/> only contains empty
        /// <see cref="ViewFrame"/> and all the subtree items in the hotspot is empty.
        /// </summary>
        /// <returns> true or false. </returns>
        public bool ContainsEmptyViewFramesOnly()
        {
            foreach (var layoutItemDo in this)
            {
                // A slot counts as empty only if it has no frame, or holds a hotspot whose initial
                // slot has no frame; any other frame type returns false.
                if (layoutItemDo.ViewFrame != null && !EmptyHotspot(layoutItemDo.ViewFrame as HotspotViewFrame))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Gets <see cref="LayoutItem"/> closest sibling
        /// </summary>
        /// <param name="layoutItem"> The layout item. </param>
        /// <returns> the closest sibling </returns>
        public LayoutItem GetClosestSibling(LayoutItem layoutItem)
        {
            return GetClosestSiblingInList(layoutItem, this) as LayoutItem;
        }

        /// <summary>
        /// Checks if all the subtree of the hotspot is a part of the bulk update, this is part
        /// of the work for aborting old setups before receiving the response from the new one.
        /// </summary>
        /// <param name="hotspotViewFrame"> The hotspot view frame. </param>
        /// <returns> true or false. </returns>
        private static bool EmptyHotspot(HotspotViewFrame hotspotViewFrame)
        {
            // A non-hotspot frame or a hotspot with no initial slot counts as not empty.
            if (hotspotViewFrame == null || hotspotViewFrame.InitialLayoutItem == null)
            {
                return false;
            }

            // Does the initial view exist?
            return hotspotViewFrame.InitialLayoutItem.ViewFrame == null;
        }
    }
}
