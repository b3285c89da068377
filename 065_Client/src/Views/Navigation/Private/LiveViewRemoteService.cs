/*
 * Sends live-view changes from the client to a server: it adds, edits, moves and removes views and
 * layout items, and it downloads map image data. Most operations run inside
 * progressService.ShowProgressAsync. Each is given an owner window or view model and a delegate.
 * The delegate fills in the progress model's title, message and error text, then calls the view
 * facade with the supplied cancellation token. Before an add or edit, a map view whose image is
 * still a local file path has that file uploaded first. Map image downloads get an image id from
 * the facade and then fetch the bytes by that id.
 */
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
using Client.Views.Data;
using Client.Properties;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Video.LiveViewLayout;

namespace Client.Views.Navigation.Private
{
    /// <summary>
    /// Client side implementation of the <see cref="ILiveViewRemoteService"/>.
    /// </summary>
    public class LiveViewRemoteService : ILiveViewRemoteService
    {
        /// <summary>
        /// Performs the server-side view operations; every add, modify, move and remove here goes
        /// through it with the target server id.
        /// </summary>
        private readonly IViewFacade viewFacade;
        private readonly IProgressService progressService;
        private readonly IFileTransfer fileTransfer;

        /// <summary>
        /// Initializes a new instance of the <see cref="LiveViewRemoteService"/> class.
        /// </summary>
        /// <param name="viewFacade">Facade for remote access to views.</param>
        /// <param name="progressService">Service that is responsible for letting the user know that the client is busy waiting for response from the server.</param>
        /// <param name="fileTransfer">Service that is responsible for uploading/downloading files.</param>
        public LiveViewRemoteService(IViewFacade viewFacade, IProgressService progressService, IFileTransfer fileTransfer)
        {
            this.viewFacade = viewFacade;
            this.progressService = progressService;
            this.fileTransfer = fileTransfer;
        }

        /// <summary>
        /// Read on each access, so each call uses whatever window is the application's main window
        /// at that moment. It is the progress owner, and its title is used for the edit and remove
        /// progress.
        /// </summary>
        private static Window OwnerWindow => System.Windows.Application.Current.MainWindow;

        /// <inheritdoc cref="ILiveViewRemoteService"/>
        public Task<bool> EditViewAsync(ViewFrameDto viewFrameDto, ServerId serverId)
        {
            return this.progressService.ShowProgressAsync(
                OwnerWindow,
                async (model, ct) =>
                {
                    model.Title = OwnerWindow.Title;
                    model.Message = GetEditProgressText(viewFrameDto);
                    model.AddErrorMessage<Exception>(Resources.Views_EditView_Failed);

                    Log.Info("Editing view {0}, {1}", viewFrameDto.Id, viewFrameDto?.Name);

                    // Uploads any loaded map images.
                    await this.UploadMapImageAsync(viewFrameDto, serverId, ct);
                    // Runs only after the upload, so a map DTO reaches the server carrying the
                    // uploaded image reference rather than a local file path.
                    await this.viewFacade.ModifyAsync(serverId, viewFrameDto, ct);

                    return true;
                });
        }

        /// <inheritdoc cref="ILiveViewRemoteService"/>
        public Task<ViewFrameDto> AddViewFrameAsync(ViewFrameDto viewFrame, FolderViewFrameDto parentDto, int layoutIndex, ServerId serverId)
        {
            return this.progressService.ShowProgressAsync(
                OwnerWindow,
                async (model, ct) =>
                {
                    model.Title = Resources.LiveViewRemoteService_AddViewFrameAsync_Add_view;
                    model.Message = Resources.Views_AddingView;
                    model.AddErrorMessage<Exception>(Resources.Views_AddView_Failed);

                    Log.Info("Adding view {0}", viewFrame?.Name);

                    // Uploads any loaded map images.
                    await this.UploadMapImageAsync(viewFrame, serverId, ct);

                    // The facade takes a list, so the single view is wrapped in one. The result is
                    // the first DTO the server returns, or null if it returns none.
                    var userViewFrames = new List<ViewFrameDto> { viewFrame };
                    var addedUserViewFrames = await this.viewFacade.AddAsync(serverId, parentDto, userViewFrames, layoutIndex, ct);
                    return addedUserViewFrames.FirstOrDefault();
                });
        }

        /// <inheritdoc cref="ILiveViewRemoteService"/>
        public Task<bool> RemoveLayoutItemAsync(LayoutItemDto layoutItemDto, ContainerViewFrameDto parentViewFrameDto, ServerId serverId)
        {
            return this.progressService.ShowProgressAsync(
                OwnerWindow,
                async (model, ct) =>
                {
                    model.Title = OwnerWindow.Title;
                    model.Message = Resources.Views_RemovingView;
                    model.AddErrorMessage<Exception>(Resources.Views_RemoveView_Failed);
                
                    // Removes this one layout item from the given parent container on the given
                    // server.
                    await this.viewFacade.RemoveAsync(serverId, parentViewFrameDto, layoutItemDto, ct);

                    return true;
                });
        }
        
        /// <inheritdoc cref="ILiveViewRemoteService"/>
        public Task<bool> RemoveLayoutItemsAsync(IList<LayoutItem> layoutItems)
        {
            // This preparation runs synchronously on the caller's thread before any progress is
            // shown, and it can throw before a task is returned.
            var layoutItemDtos = new List<LayoutItemDto>();
            // Removing sub-items in separate list to not modify the incoming list.
            var subItems = new List<LayoutItem>();
            // Gathers the direct children of every folder in the batch, so a child selected along
            // with its folder is sent only through the folder. For example, [F, C] where C is in
            // F.LayoutItems becomes [F]. Deeper descendants are not gathered.
            foreach (var layoutItem in layoutItems)
            {
                if (layoutItem.ViewFrame is FolderViewFrame parent)
                {
                    subItems.AddRange(parent.LayoutItems);
                }
            }
            // This removes the sub-items from the caller's own layoutItems list, so that list is
            // changed after the call. Gathering them first only avoids changing the list while the
            // loop above is reading it.
            subItems.ForEach(item => layoutItems.Remove(item));
            foreach (var l in layoutItems)
            {
                Log.Info("Removing view [{0}, {1}]", l.Id, l.ViewFrame?.Name);
                var dto = DtoDOConverter.ConvertToDto(l);
                layoutItemDtos.Add(dto);
            }

            // The server of the first remaining item is used for the whole batch. An empty list
            // makes First throw InvalidOperationException here.
            var serverId = layoutItems.First().ServerId;

            return this.progressService.ShowProgressAsync(
                OwnerWindow,
                async (model, ct) =>
                {
                    model.Title = OwnerWindow.Title;
                    model.Message = Resources.Views_RemovingView;
                    model.AddErrorMessage<Exception>(Resources.Views_RemoveView_Failed);

                    await this.viewFacade.RemoveLayoutItemsAsync(serverId, layoutItemDtos, ct);

                    return true;
                });
        }

        /// <inheritdoc cref="ILiveViewRemoteService"/>
        public Task<byte[]> DownloadMapImageDataAsync(ServerId serverId, MapImageDto mapImageDto)
        {
            // No cancellation token is available to callers of this public overload.
            return this.DownloadMapImageDataInternalAsync(serverId, mapImageDto, CancellationToken.None);
        }

        /// <inheritdoc cref="ILiveViewRemoteService"/>
        public Task MoveViewAsync(IViewModelBase owner, IList<LayoutItem> sourceLayoutItems, FolderViewFrame parent, int layoutIndex)
        {
            // Here the progress UI is owned by the given view model instead of the main window.
            Parameter.RequiresNotNull(owner);
            Parameter.RequiresNotNull(parent);
            // A parent without an id is rejected up front because the parent DTO's id is later
            // cast to Guid for the facade call.
            Parameter.Requires(parent.Id.HasValue);
            Parameter.RequiresNotNull(sourceLayoutItems);
            
            return this.progressService.ShowProgressAsync(
                owner,
                async (model, ct) =>
                {
                    model.Title = Resources.Views_New_GridViewFrameName;
                    model.Message = Resources.Views_MovingView;
                    model.AddErrorMessage<Exception>(Resources.Views_MoveView_Failed);
                    
                    var parentDto = (FolderViewFrameDto)DtoDOConverter.ConvertToDto(parent);
                    var viewItemsDto = sourceLayoutItems.Select(DtoDOConverter.ConvertToDto).ToList();
                    var moveViewNameDelimited = string.Join(" - ", sourceLayoutItems.Select(item => item.ViewFrame?.Name));
                    Log.Info($"Moving views: [{moveViewNameDelimited}] to parent: [{parent.Name}]" + $" to position [{layoutIndex}]");
                    await this.viewFacade.MoveViewAsync(parent.ServerId, viewItemsDto, layoutIndex, (Guid)parentDto.Id, ct);
                });
        }

        /// <inheritdoc cref="ILiveViewRemoteService"/>
        public async Task MoveViewAsync(IList<LayoutItem> sourceLayoutItems, FolderViewFrame parent, int layoutIndex)
        {
            Parameter.RequiresNotNull(parent);
            Parameter.Requires(parent.Id.HasValue);
            Parameter.RequiresNotNull(sourceLayoutItems);

            // Unlike the overload above, this one shows no progress and cannot be cancelled. A
            // CommunicationException is logged as a warning and swallowed, so the returned task
            // completes normally. Any other exception still reaches the caller.
            try
            {
                var parentDto = (FolderViewFrameDto)DtoDOConverter.ConvertToDto(parent);
                var viewItemsDto = sourceLayoutItems.Select(DtoDOConverter.ConvertToDto).ToList();
                var moveViewNameDelimited = string.Join(" - ", sourceLayoutItems.Select(item => item.ViewFrame?.Name));
                Log.Info($"Moving views: [{moveViewNameDelimited}] to parent: [{parent.Name}]" + $" to position [{layoutIndex}]");
                await this.viewFacade.MoveViewAsync(parent.ServerId, viewItemsDto, layoutIndex, (Guid)parentDto.Id, CancellationToken.None);
            }
            catch (CommunicationException e)
            {
                // We want to log the exception and not trigger the unhandled exception handler.
                Log.Warn(e);
            }
        }

        /// <summary>
        /// Only a map view with no MapImage and a non-null FilePath in its image configuration
        /// causes an upload. Every other DTO is left untouched.
        /// </summary>
        private async Task UploadMapImageAsync(ViewFrameDto viewFrame, ServerId serverId, CancellationToken ct)
        {
            if (viewFrame is MapViewFrameDto mapViewFrame)
            {
                if (mapViewFrame.MapImage == null)
                {
                    if (mapViewFrame.MapImageConfiguration?.FilePath != null)
                    {
                        MapImageConfigurationDto mapImageConfig = null;
                        // The file is opened read-only. The stream is disposed once the upload
                        // returns, before the configuration is replaced.
                        using (var fs = new FileStream(mapViewFrame.MapImageConfiguration.FilePath, FileMode.Open, FileAccess.Read))
                        {
                            var imageId = await this.fileTransfer.UploadFileAsync(serverId, fs, null, null, ct);
                            // The new configuration keeps only the file name, not the local
                            // directory, together with the server id and the id returned by the
                            // upload.
                            mapImageConfig = new MapImageConfigurationDto(serverId, imageId, Path.GetFileName(mapViewFrame.MapImageConfiguration.FilePath));
                        }

                        // This changes the caller's DTO, so the add or modify call that follows
                        // sends the uploaded reference.
                        mapViewFrame.MapImageConfiguration = mapImageConfig;
                    }
                }
            }
        }
        
        /// <summary>
        /// Chooses the edit progress message from the DTO's runtime type, testing camera, grid,
        /// map, salvo, webpage and then group in that order. Any other type, or null, yields an
        /// empty string.
        /// </summary>
        private static string GetEditProgressText(ViewFrameDto viewFrameDto)
        {
            var cameraViewFrameDto = viewFrameDto as CameraViewFrameDto;
            var gridViewFrameDto = viewFrameDto as GridViewFrameDto;
            var mapViewFrameDto = viewFrameDto as MapViewFrameDto;
            var salvoViewFrameDto = viewFrameDto as SalvoViewFrameDto;
            var webpageViewFrameDto = viewFrameDto as WebpageViewFrameDto;
            var groupViewFrame = viewFrameDto as GroupViewFrameDto;

            string statusMessage = string.Empty;
            if (cameraViewFrameDto != null)
            {
                statusMessage = Resources.Views_UpdatingCameraView;
            }
            else if (gridViewFrameDto != null)
            {
                statusMessage = Resources.Views_UpdatingSplitView;
            }
            else if (mapViewFrameDto != null)
            {
                statusMessage = Resources.Views_UpdatingMap;
            }
            else if (salvoViewFrameDto != null)
            {
                statusMessage = Resources.Views_UpdatingSequence;
            }
            else if (webpageViewFrameDto != null)
            {
                statusMessage = Resources.Views_UpdatingHtml;
            }
            else if (groupViewFrame != null)
            {
                statusMessage = Resources.Views_UpdatingGroupView;
            }

            return statusMessage;
        }

        private async Task<byte[]> DownloadMapImageDataInternalAsync(ServerId serverId, MapImageDto mapImageDto, CancellationToken ct)
        {
            // The download takes two steps. The facade first prepares the map image on the server
            // and returns an id, then the file transfer service downloads the bytes for that id.
            var imageId = await this.viewFacade.PrepareMapImageDataDownloadAsync(serverId, mapImageDto, ct);
            var data = await this.fileTransfer.DownloadFileAsync(serverId, imageId, ct);
            return data;
        }
    }
}
