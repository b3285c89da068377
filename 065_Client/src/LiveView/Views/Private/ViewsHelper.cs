/*
 * Runs view-layout and map-image operations against a server, each inside a progress dialog owned
 * by a WPF window. The overloads that take domain objects convert them to DTOs with DtoDOConverter
 * and then forward to the DTO overloads. Each DTO overload passes a lambda to
 * progressService.ShowProgressAsync. That lambda sets the dialog title from the owner, a progress
 * message and a failure message, then awaits the facade. Map images travel as files: a download
 * first asks the facade for a file id and then fetches the bytes through fileTransfer, while an
 * import uploads the file first and then saves a configuration that points at the uploaded id.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.UI.Controls.Progress;
using Client.Common.FileTransferring;
using Client.LiveView.Views.Data;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Video.LiveViewLayout;

namespace Client.LiveView.Views.Private
{
    internal class ViewsHelper : IViewsHelper
    {
        private readonly IViewFacade viewFacade;
        private readonly IProgressService progressService;
        private readonly IFileTransfer fileTransfer;

        public ViewsHelper(IViewFacade viewFacade, IProgressService progressService, IFileTransfer fileTransfer)
        {
            this.viewFacade = viewFacade;
            this.progressService = progressService;
            this.fileTransfer = fileTransfer;
        }

        /// <summary>
        /// The lambda returns true once MoveBeforeAsync completes. If the call throws, the outcome
        /// is left to the progress service, which was given the failure text for any Exception.
        /// </summary>
        public Task<bool> MoveLayoutItemBeforeAsync(Window owner, ServerId serverId, ViewGroupLayoutItemDto sourceLayoutItemDto,
            ViewGroupLayoutItemDto targetLayoutItemDto)
        {
            Parameter.RequiresNotNull(owner);

            return progressService.ShowProgressAsync(owner, async (model, ct) =>
            {
                model.Title = owner.Title;
                model.Message = Client.Properties.Resources.Views_MovingView;
                model.AddErrorMessage<Exception>(Client.Properties.Resources.Views_MoveView_Failed);
                await viewFacade.MoveBeforeAsync(serverId, sourceLayoutItemDto, targetLayoutItemDto, ct);
                return true;
            }, nameof(MoveLayoutItemBeforeAsync));
        }

        /// <summary>
        /// Checks owner before converting, so a null owner fails without any conversion work. The
        /// Task&lt;bool&gt; from the DTO overload is returned as a plain Task.
        /// </summary>
        public Task MoveLayoutItemBeforeAsync(Window owner, ServerId serverId, ViewGroupLayoutItemDO sourceItemDO,
            ViewGroupLayoutItemDO targetItemDO)
        {
            if (owner == null)
                throw new ArgumentNullException(nameof(owner));

            var sourceLayoutItemDto = DtoDOConverter.ConvertToDto(sourceItemDO);
            var targetLayoutItemDto = DtoDOConverter.ConvertToDto(targetItemDO);

            return MoveLayoutItemBeforeAsync(owner, serverId, sourceLayoutItemDto, targetLayoutItemDto);
        }

        public Task<bool> CopyLayoutItemAsync(Window owner, ServerId serverId, ViewFrameDto sourceViewFrameDto, FolderViewFrameDto targetFolderDto,
            int layoutIndex)
        {
            Parameter.RequiresNotNull(owner);

            return progressService.ShowProgressAsync(owner, async (model, ct) =>
            {
                model.Title = owner.Title;
                model.Message = Client.Properties.Resources.Views_CopyingView;
                model.AddErrorMessage<Exception>(Client.Properties.Resources.Views_CopyView_Failed);

                await viewFacade.AddAsync(serverId, targetFolderDto, sourceViewFrameDto, layoutIndex, ct);
                return true;
            }, nameof(CopyLayoutItemAsync));
        }

        /// <summary>
        /// Copies the source item's view frame into the target's parent at the target's own layout
        /// index. For example, a target at LayoutIndex 3 leads to AddAsync with layoutIndex 3, so
        /// the copy takes the target's position.
        /// </summary>
        public Task CopyLayoutItemBeforeAsync(Window owner, ServerId serverId, ViewGroupLayoutItemDO sourceItemDO, ViewGroupLayoutItemDO targetItemDO)
        {
            if (owner == null)
                throw new ArgumentNullException(nameof(owner));

            // The 'as' cast gives null both when Parent is null and when it is not a ViewRootDO,
            // and either case reaches the throw below.
            var parent = targetItemDO.Parent as ViewRootDO;
            var layoutIndex = targetItemDO.LayoutIndex;
            if (parent == null)
                throw new InvalidOperationException("targetItemDO.Parent must be a FolderViewFrameDO");

            var sourceDto = DtoDOConverter.ConvertToDto(sourceItemDO.ViewFrameDO);
            var parentDto = DtoDOConverter.ConvertToDto(parent);
            return CopyLayoutItemAsync(owner, serverId, sourceDto, parentDto, layoutIndex);
        }

        /// <summary>
        /// The progress dialog's cancellation token flows into both the prepare step and the
        /// download step.
        /// </summary>
        public Task<byte[]> DownloadMapImageDataAsync(Window owner, ServerId serverId, MapImageDto mapImageDto)
        {
            Parameter.RequiresNotNull(owner);

            return progressService.ShowProgressAsync(owner, async (model, ct) =>
            {
                model.Title = owner.Title;
                model.Message = Properties.Resources.Views_Retrieving_MapImage;
                model.AddErrorMessage<Exception>(Properties.Resources.Views_Failed_Retrieving_MapImage);

                return await DownloadMapImageDataInternalAsync(serverId, mapImageDto, ct);
            }, nameof(DownloadMapImageDataAsync));
        }

        /// <summary>
        /// The DTO-to-DO conversion runs inside the progress lambda, so an exception during
        /// conversion is raised within the progress operation as well.
        /// </summary>
        public async Task<MapImageDO> ImportMapImageAsync(Window owner, ServerId serverId, string filePath)
        {
            Parameter.RequiresNotNull(owner);

            var mapImage = await progressService.ShowProgressAsync(owner, async (model, ct) =>
            {
                model.Title = owner.Title;
                model.Message = Properties.Resources.Views_Importing_MapImage;
                model.AddErrorMessage<Exception>(Properties.Resources.Views_Failed_Importing_MapImage);

                var dto = await ImportMapImageAsync(serverId, filePath, ct);
                return DtoDOConverter.ConvertToDO(dto);
            }, nameof(ImportMapImageAsync));

            return mapImage;
        }

        /// <summary>
        /// The two steps must run in this order, because the facade's prepare call produces the
        /// file id that DownloadFileAsync needs.
        /// </summary>
        private async Task<byte[]> DownloadMapImageDataInternalAsync(ServerId serverId, MapImageDto mapImageDto, CancellationToken ct)
        {
            var fileId = await viewFacade.PrepareMapImageDataDownloadAsync(serverId, mapImageDto, ct);
            var data = await fileTransfer.DownloadFileAsync(serverId, fileId, ct);
            return data;
        }

        /// <summary>
        /// Returns true whenever the item and its ViewFrameDO are both non-null; nothing else is
        /// checked.
        /// </summary>
        public bool CanOpenMonitorMode(LayoutItemDO layoutItem)
        {
            if (layoutItem == null)
                return false;

            var viewFrame = layoutItem.ViewFrameDO;
            if (viewFrame == null)
                return false;

            return true;
        }

        /// <summary>
        /// FileMode.Open throws if the file does not exist. The using block keeps the stream open
        /// until after SaveMapImageAsync as well as the upload. Only the file name is stored, so
        /// "C:\maps\floor1.png" is saved as "floor1.png".
        /// </summary>
        private async Task<MapImageDto> ImportMapImageAsync(ServerId serverId, string filePath, CancellationToken ct)
        {
            using (Stream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                var imageDataFileId = await fileTransfer.UploadFileAsync(serverId, fileStream, null, null, ct);
                var configurationDto = new MapImageConfigurationDto(serverId, imageDataFileId, Path.GetFileName(filePath));
                var mapImageDto = await viewFacade.SaveMapImageAsync(configurationDto, ct);
                return mapImageDto;
            }
        }
    }
}
