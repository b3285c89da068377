/*
 * Asynchronous server operations for live view layouts: adding, editing, moving and removing view
 * frames and layout items, and downloading map image bytes. Single-item calls name the target
 * server. The list-based remove and move calls take no server id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Video.LiveViewLayout;
using Client.Views.Data;

namespace Client.Views.Navigation
{
    public interface ILiveViewRemoteService
    {
        Task<ViewFrameDto> AddViewFrameAsync(ViewFrameDto viewFrame, FolderViewFrameDto parentDto, int layoutIndex, ServerId serverId);

        Task<bool> EditViewAsync(ViewFrameDto viewFrameDto, ServerId serverId);

        Task<bool> RemoveLayoutItemAsync(LayoutItemDto layoutItemDto, ContainerViewFrameDto parentViewFrameDto, ServerId serverId);

        Task<bool> RemoveLayoutItemsAsync(IList<LayoutItem> layoutItems);

        Task<byte[]> DownloadMapImageDataAsync(ServerId serverId, MapImageDto mapImageDto);

        Task MoveViewAsync(IList<LayoutItem> sourceLayoutItems, FolderViewFrame parent, int layoutIndex);
    }
}
