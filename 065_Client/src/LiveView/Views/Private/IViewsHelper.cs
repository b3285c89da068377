namespace Client.LiveView.Views.Private
{
    using System.Threading.Tasks;
    using System.Windows;
    using Telvonex.ClientCommunication.Servers;
    using Client.LiveView.Views.Data;
    using WindowsClientApi.Video.LiveViewLayout;

    /// <summary>
    /// What callers use of <see cref="ViewsHelper"/>.
    /// </summary>
    internal interface IViewsHelper
    {
        Task<bool> MoveLayoutItemBeforeAsync(Window owner, ServerId serverId, ViewGroupLayoutItemDto sourceLayoutItemDto, ViewGroupLayoutItemDto targetLayoutItemDto);

        Task MoveLayoutItemBeforeAsync(Window owner, ServerId serverId, ViewGroupLayoutItemDO sourceItemDO, ViewGroupLayoutItemDO targetItemDO);

        Task<bool> CopyLayoutItemAsync(Window owner, ServerId serverId, ViewFrameDto sourceViewFrameDto, FolderViewFrameDto targetFolderDto, int layoutIndex);

        Task CopyLayoutItemBeforeAsync(Window owner, ServerId serverId, ViewGroupLayoutItemDO sourceItemDO, ViewGroupLayoutItemDO targetItemDO);

        Task<byte[]> DownloadMapImageDataAsync(Window owner, ServerId serverId, MapImageDto mapImageDto);

        Task<MapImageDO> ImportMapImageAsync(Window owner, ServerId serverId, string filePath);

        bool CanOpenMonitorMode(LayoutItemDO layoutItem);
    }
}
