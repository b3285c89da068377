namespace Client.LiveView.Views.Data
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    /// <summary>
    /// The layout items of a <see cref="ContainerViewFrameDO"/> (the DO generation's own collection, beside
    /// <see cref="LayoutItemsCollection"/> which holds <see cref="LayoutItem"/>s).
    /// </summary>
    public class LayoutItemDOCollection : ObservableCollection<LayoutItemDO>
    {
        /// <summary>
        /// Gets a layout item by its id, or null.
        /// </summary>
        public LayoutItemDO GetById(int id)
        {
            foreach (var layoutItemDo in this)
            {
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
            var collectionList = new List<LayoutItemDO>(this);
            collectionList.Sort(LayoutItemDO.CompareLayoutIndex);

            Clear();
            foreach (var item in collectionList)
            {
                Add(item);
            }
        }
    }
}
