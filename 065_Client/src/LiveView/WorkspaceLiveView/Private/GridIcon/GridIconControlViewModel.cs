/*
 * Gives a grid icon view the row count, column count and cells of a layout item's grid view frame.
 * Every property reads through GridViewFrame, which falls back to a new empty GridViewFrameDO when
 * the item is null or its frame is not a grid. Bindings therefore never receive null.
 */
using Telvonex.UI.Mvvm;
using Client.LiveView.Views.Data;
using System.Collections.Generic;
using System.Linq;

// ReSharper disable ImplicitlyCapturedClosure

namespace Client.LiveView.WorkspaceLiveView.Private.GridIcon
{
    public class GridIconControlViewModel : ViewModelBase
    {
        private readonly LayoutItemDO layoutItem;

        public GridIconControlViewModel(LayoutItemDO layoutItem)
        {
            this.layoutItem = layoutItem;
        }

        public int Rows
        {
            get { return GridViewFrame.RowCount; }
        }

        public int Columns
        {
            get { return GridViewFrame.ColumnCount; }
        }

        public IEnumerable<GridIconCellViewModel> Cells
        {
            get 
            {
                // The exact type comparison skips subclasses of GridLayoutItemDO. A fresh set of
                // cell view models is built on every enumeration.
                return GridViewFrame.LayoutItems
                                    .Where((item) => item.GetType() == typeof(GridLayoutItemDO))
                                    .Select((item) => new GridIconCellViewModel((GridLayoutItemDO)item));
            }
        }

        private GridViewFrameDO GridViewFrame
        {
            get
            {
                if (layoutItem != null)
                {
                    var gridViewFrameDO = layoutItem.ViewFrameDO as GridViewFrameDO;
                    if (gridViewFrameDO != null)
                    {
                        return gridViewFrameDO;
                    }
                }
                // The fallback is a new instance on each call, so nothing set on it is kept.
                return new GridViewFrameDO();
            }
        }
    }
}
