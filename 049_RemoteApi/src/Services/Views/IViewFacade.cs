using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Services.Views.Layout;
using WindowsClientApi.Services.Views.ViewFrame;

namespace WindowsClientApi.Services.Views
{
    /// <summary>
    /// The server's views: every view frame of a server in one flat list, and the changes to them.
    /// A frame or layout item names its server in its ServerId.
    /// </summary>
    [ServiceContract]
    public interface IViewFacade
    {
        /// <summary>
        /// Every view frame of the server the current user may see (the root folder among them).
        /// </summary>
        Task<IReadOnlyList<ViewFrameDto>> GetAllAsync(ServerIdDto serverId, CancellationToken ct);

        /// <summary>
        /// Creates the default grid view (named splitViewDefaultName) when the server has no views.
        /// </summary>
        Task CreateViewsIfNoViewsExistAsync(ServerIdDto serverId, string splitViewDefaultName, CancellationToken ct);

        /// <summary>
        /// Adds the frame (and the unsaved frames of its layout items) to the folder folderId.
        /// </summary>
        Task AddToFolderAsync(ViewFrameDto viewFrame, int folderId, CancellationToken ct);

        /// <summary>
        /// Adds the frame to the root folder of its server.
        /// </summary>
        Task AddToRootFolderAsync(ViewFrameDto viewFrame, CancellationToken ct);

        /// <summary>
        /// Stores the changed frame (and the unsaved frames of its layout items).
        /// </summary>
        Task EditAsync(ViewFrameDto viewFrame, CancellationToken ct);

        /// <summary>
        /// Moves the layout items into the folder folderId at layoutIndex.
        /// </summary>
        Task MoveAsync(IList<FolderLayoutItemDto> layoutItems, int folderId, int layoutIndex, CancellationToken ct);

        Task RemoveLayoutItemsAsync(IList<IdDto> layoutItemIds, CancellationToken ct);

        /// <summary>
        /// The image of the map view frame mapViewFrameId; null when it has none.
        /// </summary>
        Task<byte[]> GetMapImageAsync(IdDto mapViewFrameId, CancellationToken ct = default);

        /// <summary>
        /// The live view actions showing in the dynamic hotspot of the grid gridViewFrameId.
        /// </summary>
        Task<IReadOnlyList<TriggeredLiveViewActionDto>> GetLiveViewActionForHotspotAsync(IdDto gridViewFrameId, CancellationToken ct);
    }
}
