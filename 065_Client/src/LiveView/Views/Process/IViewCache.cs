/*
 * Cache contract for view layout data: it looks up layout items and view frames by integer id,
 * filters view frames by type, exposes the root frame and frame list, and reports flushes.
 */
using System;
using System.Collections.Generic;
using Client.Common.Cache;
using Client.Common.UI;
using Client.LiveView.Views.Data;

namespace Client.LiveView.Views.Process
{
    public interface IViewCache : IBaseCache
    {
        event EventHandler<FlushPerformedEventArgs> FlushPerformed;
        LayoutItem GetLayoutItemById(int id);
        /// <summary>
        /// The id here is a view frame id, not a layout item id as in the lookup above.
        /// </summary>
        LayoutItem GetLayoutItemByViewFrameId(int id);
        ViewFrame GetViewFrameById(int id);
        IEnumerable<ViewFrame> GetViewFramesByType<T>();
        RootViewFrame RootViewFrame { get; }
        ViewFrameList ViewFrameList { get; }
    }
}
