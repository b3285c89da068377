using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Common.FileTransferring;
using Client.LiveView.Views.Data;
using Client.Properties;
using WindowsClientApi.Video.LiveViewLayout;
using FolderLayoutItemDto = WindowsClientApi.Services.Views.Layout.FolderLayoutItemDto;
using IFolderViewFacade = WindowsClientApi.Services.Views.IViewFacade;

namespace Client.LiveView.WorkspaceLiveView.Private
{
    /// <summary>
    /// Client side implementation of the <see cref="ILiveViewRemoteService"/>: each server call on views and
    /// map images runs behind a progress dialog.
    /// </summary>
    public class LiveViewRemoteService : ILiveViewRemoteService
    {
        private readonly IViewFacade viewFacade;
        private readonly IFolderViewFacade folderViewFacade;
        private readonly IProgressService progressService;
        private readonly IFileTransfer fileTransfer;

        public LiveViewRemoteService(IViewFacade viewFacade, IFolderViewFacade folderViewFacade, IProgressService progressService, IFileTransfer fileTransfer)
        {
            this.viewFacade = viewFacade;
            this.folderViewFacade = folderViewFacade;
            this.progressService = progressService;
            this.fileTransfer = fileTransfer;
        }

        private static Window OwnerWindow => System.Windows.Application.Current.MainWindow;

        public Task<bool> EditViewAsync(ViewFrameDto viewFrameDto, ServerId serverId)
        {
            return progressService.ShowProgressAsync(
                OwnerWindow,
                async (model, ct) =>
                {
                    model.Title = OwnerWindow.Title;
                    model.Message = GetEditProgressText(viewFrameDto);
                    model.AddErrorMessage<Exception>(Resources.Views_EditView_Failed);

                    Log.Info("Editing view {0}, {1}", viewFrameDto.Id, viewFrameDto?.Name);
                    await viewFacade.ModifyAsync(serverId, viewFrameDto, ct);

                    return true;
                });
        }

        public Task<ViewFrameDto> AddViewFrameAsync(ViewFrameDto viewFrame, FolderViewFrameDto parentDto, int layoutIndex, ServerId serverId)
        {
            return progressService.ShowProgressAsync(
                OwnerWindow,
                async (model, ct) =>
                {
                    model.Title = Resources.LiveViewRemoteService_AddViewFrameAsync_Add_view;
                    model.Message = Resources.Views_AddingView;
                    model.AddErrorMessage<Exception>(Resources.Views_AddView_Failed);

                    Log.Info("Adding view {0}", viewFrame?.Name);

                    // AddAsync takes a list, so the single frame is wrapped; FirstOrDefault
                    // returns null if the server reports nothing added.
                    var addedViewFrames = await viewFacade.AddAsync(serverId, parentDto, new List<ViewFrameDto> { viewFrame }, layoutIndex, ct);
                    return addedViewFrames.FirstOrDefault();
                });
        }

        public Task<bool> RemoveLayoutItemAsync(LayoutItemDto layoutItemDto, ContainerViewFrameDto parentViewFrameDto, ServerId serverId)
        {
            return progressService.ShowProgressAsync(
                OwnerWindow,
                async (model, ct) =>
                {
                    model.Title = OwnerWindow.Title;
                    model.Message = Resources.Views_RemovingView;
                    model.AddErrorMessage<Exception>(Resources.Views_RemoveView_Failed);

                    await viewFacade.RemoveAsync(serverId, parentViewFrameDto, layoutItemDto, ct);

                    return true;
                });
        }

        public Task<bool> RemoveLayoutItemsAsync(IList<LayoutItem> layoutItems)
        {
            // The items inside a removed folder go with it, so they are not sent on their own.
            var subItems = new List<LayoutItem>();
            foreach (var layoutItem in layoutItems)
            {
                if (layoutItem.ViewFrame is FolderViewFrame parent)
                {
                    subItems.AddRange(parent.LayoutItems);
                }
            }

            subItems.ForEach(item => layoutItems.Remove(item));
            var layoutItemDtos = new List<LayoutItemDto>();
            foreach (var l in layoutItems)
            {
                Log.Info("Removing view [{0}, {1}]", l.Id, l.ViewFrame?.Name);
                layoutItemDtos.Add(DtoDOConverter.ConvertToDto(l));
            }

            // All items are sent to the server of the first item.
            var serverId = layoutItems.First().ServerId;

            return progressService.ShowProgressAsync(
                OwnerWindow,
                async (model, ct) =>
                {
                    model.Title = OwnerWindow.Title;
                    model.Message = Resources.Views_RemovingView;
                    model.AddErrorMessage<Exception>(Resources.Views_RemoveView_Failed);

                    await viewFacade.RemoveLayoutItemsAsync(serverId, layoutItemDtos, ct);

                    return true;
                });
        }

        public Task<byte[]> DownloadMapImageDataAsync(IViewModelBase owner, ServerId serverId, MapImageDto mapImageDto)
        {
            Parameter.RequiresNotNull(owner);

            return progressService.ShowProgressAsync(
                owner,
                async (model, ct) =>
                {
                    model.Title = OwnerWindow.Title;
                    model.Message = Resources.Views_Retrieving_MapImage;
                    model.AddErrorMessage<Exception>(Resources.Views_Failed_Retrieving_MapImage);

                    // The server first prepares the image and returns an id, which the file
                    // transfer then uses to fetch the bytes.
                    var imageId = await viewFacade.PrepareMapImageDataDownloadAsync(serverId, mapImageDto, ct);
                    return await fileTransfer.DownloadFileAsync(serverId, imageId, ct);
                });
        }

        public Task<MapImage> ImportMapImageAsync(IViewModelBase owner, ServerId serverId, string filePath)
        {
            Parameter.RequiresNotNull(owner);

            return progressService.ShowProgressAsync(
                owner,
                async (model, ct) =>
                {
                    model.Title = OwnerWindow.Title;
                    model.Message = Resources.Views_Importing_MapImage;
                    model.AddErrorMessage<Exception>(Resources.Views_Failed_Importing_MapImage);

                    // The file stays open until the upload and the save of the map image
                    // configuration are done; only the file name is stored.
                    using (Stream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                    {
                        var imageDataFileId = await fileTransfer.UploadFileAsync(serverId, fileStream, null, null, ct);
                        var configurationDto = new MapImageConfigurationDto(serverId, imageDataFileId, Path.GetFileName(filePath));
                        var mapImageDto = await viewFacade.SaveMapImageAsync(configurationDto, ct);
                        return DtoDOConverter.ConvertToDO(mapImageDto);
                    }
                });
        }

        public Task MoveViewAsync(IViewModelBase owner, IList<LayoutItem> sourceLayoutItems, FolderViewFrame parent, int layoutIndex)
        {
            Parameter.RequiresNotNull(owner);
            Parameter.RequiresNotNull(parent);
            Parameter.Requires(parent.Id.HasValue);
            Parameter.RequiresNotNull(sourceLayoutItems);

            return progressService.ShowProgressAsync(
                owner,
                async (model, ct) =>
                {
                    model.Title = Resources.Views_New_GridViewFrameName;
                    model.Message = Resources.Views_MovingView;
                    model.AddErrorMessage<Exception>(Resources.Views_MoveView_Failed);

                    await MoveAsync(sourceLayoutItems, parent, layoutIndex, ct);
                });
        }

        public async Task MoveViewAsync(IList<LayoutItem> sourceLayoutItems, FolderViewFrame parent, int layoutIndex)
        {
            Parameter.RequiresNotNull(parent);
            Parameter.Requires(parent.Id.HasValue);
            Parameter.RequiresNotNull(sourceLayoutItems);

            try
            {
                await MoveAsync(sourceLayoutItems, parent, layoutIndex, CancellationToken.None);
            }
            catch (CommunicationException e)
            {
                // Logged only, so the unhandled exception handler is not triggered.
                Log.Warn(e);
            }
        }

        /// <summary>
        /// The whole list is moved in one call, keeping the items in their given order from
        /// layoutIndex on.
        /// </summary>
        private Task MoveAsync(IList<LayoutItem> sourceLayoutItems, FolderViewFrame parent, int layoutIndex, CancellationToken ct)
        {
            var layoutDtos = sourceLayoutItems
                .Select(c => new FolderLayoutItemDto(c.ServerId, c.Id, c.Version, c.ViewFrame.Id.Value, c.LayoutIndex, c.ForcedQuality))
                .ToList();
            var moveViewNameDelimited = string.Join(" - ", sourceLayoutItems.Select(item => item.ViewFrame?.Name));
            Log.Info($"Moving views: [{moveViewNameDelimited}] to parent: [{parent.Name}]" + $" to position [{layoutIndex}]");
            return folderViewFacade.MoveAsync(layoutDtos, parent.Id.Value, layoutIndex, ct);
        }

        /// <summary>
        /// Picks the progress text by frame type; a type not listed here gives an empty message.
        /// </summary>
        private static string GetEditProgressText(ViewFrameDto viewFrameDto)
        {
            switch (viewFrameDto)
            {
                case CameraViewFrameDto _:
                    return Resources.Views_UpdatingCameraView;
                case GridViewFrameDto _:
                    return Resources.Views_UpdatingSplitView;
                case MapViewFrameDto _:
                    return Resources.Views_UpdatingMap;
                case SalvoViewFrameDto _:
                    return Resources.Views_UpdatingSequence;
                case WebpageViewFrameDto _:
                    return Resources.Views_UpdatingHtml;
                case GroupViewFrameDto _:
                    return Resources.Views_UpdatingGroupView;
                default:
                    return string.Empty;
            }
        }
    }
}
