/*
 * Remote operations on live view layout data. Views are added, edited and removed through transfer
 * objects together with a server id. Map images can be downloaded as raw bytes or imported from a
 * file path. Existing layout items can be moved under a folder frame at a layout index.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.LiveView.Views.Data;
using WindowsClientApi.Video.LiveViewLayout;

namespace Client.LiveView.WorkspaceLiveView
{
    public interface ILiveViewRemoteService
    {
        Task<ViewFrameDto> AddViewFrameAsync(ViewFrameDto viewFrame, FolderViewFrameDto parentDto, int layoutIndex, ServerId serverId);
        Task<bool> EditViewAsync(ViewFrameDto viewFrameDto, ServerId serverId);
        Task<bool> RemoveLayoutItemAsync(LayoutItemDto layoutItemDto, ContainerViewFrameDto parentViewFrameDto, ServerId serverId);
        /// <summary>
        /// Bulk removal takes layout items rather than transfer objects, and needs no server id.
        /// </summary>
        Task<bool> RemoveLayoutItemsAsync(IList<LayoutItem> layoutItems);
        Task<byte[]> DownloadMapImageDataAsync(IViewModelBase owner, ServerId serverId, MapImageDto mapImageDto);
        Task<MapImage> ImportMapImageAsync(IViewModelBase owner, ServerId serverId, string filePath);
        /// <summary>
        /// There are two move overloads: this one takes an owner view model and the next one does
        /// not.
        /// </summary>
        Task MoveViewAsync(IViewModelBase owner, IList<LayoutItem> sourceLayoutItems, FolderViewFrame parent, int layoutIndex);
        Task MoveViewAsync(IList<LayoutItem> sourceLayoutItems, FolderViewFrame parent, int layoutIndex);
    }
}
