/*
 * Server-aware service for view layout items. Most lookups and creations take a server id. Layout
 * items can be created from camera ids or from existing view frames. The service also checks
 * whether an item is saved and edits grid frames asynchronously. It resolves names, first-layer
 * camera ids and frame membership, and raises an event when the view cache is flushed.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.Common;
using Client.Common.Cache;
using Client.Common.UI;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.UI;

namespace Client.LiveView.Views.Process
{
    public interface IViewFrameService
    {
        event EventHandler<ViewCacheFlushedEventArgs> ViewCacheFlushed;
        LayoutItem GetLayoutItemById(int id, ServerId serverId);

        /// <summary>
        /// Gets the parent of any layout item specified by viewframe id and server id.
        /// </summary>
        LayoutItem GetParentLayoutItem(int viewFrameId, ServerId serverId);

        LayoutItem CreateLayoutItem(ServerId serverId, IEnumerable<CameraId> cameraIds);
        /// <summary>
        /// Overload that builds a layout item from existing view frames instead of camera ids.
        /// </summary>
        LayoutItem CreateLayoutItem(ServerId serverId, IReadOnlyCollection<ViewFrame> viewFrames);
        bool IsSavedInDatabase(LayoutItem layoutItem);
        /// <summary>
        /// Asynchronous edit of a grid view frame under a host view model; defaultName is optional
        /// and defaults to null.
        /// </summary>
        Task EditAsync(GridViewFrame gridViewFrame, IViewModelBase hostViewModel, string defaultName = null);
        string GetViewFrameName(LayoutItem layoutItem);
        IEnumerable<CameraId> GetCameraIdsOnFirstLayer(LayoutItem layoutItem, ServerId serverId);
        /// <summary>
        /// Checks by view frame id whether that frame belongs to the given layout item.
        /// </summary>
        bool IsViewFrameInView(int viewFrameId, LayoutItem layoutItem);
    }
}
