using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common;
using CommonServerManagement = WindowsClientApi.Common.ServerManagement;

namespace WindowsClientApi.Video.LiveViewLayout
{
  /// <remarks>For internal use only.</remarks>
  [ServiceContract]
  public interface IViewFacade
  {
    /// <remarks>For internal use only.</remarks>
    Task<ViewListsDto> ListViewInfoAsync(CommonServerManagement.ServerIdDto serverId, CancellationToken ct);

    /// <remarks>For internal use only.</remarks>
    Task CreateViewsIfNoViewsExistAsync(CommonServerManagement.ServerIdDto serverId, string splitViewDefaultName);
    
    /// <remarks>For internal use only.</remarks>
    Task<List<ViewFrameDto>> AddAsync(CommonServerManagement.ServerIdDto serverId, FolderViewFrameDto parentDto, IList<ViewFrameDto> frames, int layoutIndex, CancellationToken ct);

    /// <remarks>For internal use only.</remarks>
    Task AddAsReferenceAsync(CommonServerManagement.ServerIdDto serverId, FolderViewFrameDto root, ContainerViewFrameDto containerViewFrameDto, int layoutIndex, CancellationToken ct);
    
    /// <remarks>For internal use only.</remarks>
    Task ModifyAsync(CommonServerManagement.ServerIdDto serverId, ViewFrameDto frameToModify, CancellationToken ct);
    
    /// <remarks>For internal use only.</remarks>
    Task RemoveAsync(CommonServerManagement.ServerIdDto serverId, ContainerViewFrameDto parentFrame, LayoutItemDto itemToRemove, CancellationToken ct);

    /// <remarks>For internal use only.</remarks>
    Task RemoveLayoutItemsAsync(CommonServerManagement.ServerIdDto serverId, IList<LayoutItemDto> itemsToRemove, CancellationToken ct);
    
    /// <remarks>For internal use only.</remarks>
    Task MoveBeforeAsync(CommonServerManagement.ServerIdDto serverId, LayoutItemDto sourceLayoutItemDto, LayoutItemDto targetLayoutItemDto, CancellationToken ct);

    /// <remarks>For internal use only.</remarks>
    Task<MapImageDto> SaveMapImageAsync(MapImageConfigurationDto mapImageConfiguration, CancellationToken ct);

    /// <remarks>For internal use only.</remarks>
    Task<Guid> PrepareMapImageDataDownloadAsync(CommonServerManagement.ServerIdDto serverId, MapImageDto mapImageDto, CancellationToken ct);
  }
}
