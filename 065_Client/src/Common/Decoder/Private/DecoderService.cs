/*
 * Decides which decoder devices a user may send views to, checks whether a chosen set of view
 * frames can be shown on a given decoder, and sends those frames to it. Decoders are read from the
 * device cache and filtered by server and access. The same private checks back both the tooltip
 * text and the yes/no answer: stream counting, licensing, virtual cameras, server match, and the
 * extra rules for Muscha devices. Sending goes through the decoder facade, after an optional
 * certificate authority passphrase prompt. Any errors the decoder reports are turned into at most
 * one user notification.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using CA.Core.FeatureToggling;
using CA.Core.Properties;
using Client.Application.Notifications;
using Client.Common.Cache.Cameras;
using Client.Common.Cache.Devices;
using Client.Common.Cache.Permission;
using Client.Common.Certificates;
using Client.Common.LicenseHandling;
using Client.Common.LicenseHandlingNew;
using Client.Common.Telemetering;
using Client.Common.UI.Dialogs;
using Client.Views.Add.Grid.Private;
using Client.Views.Data;
using DefaultGridConfigurations = Client.Views.Add.Grid.Private.DefaultGridConfigurations;
using Client.Views.Settings;
using WindowsClientApi.Common;
using WindowsClientApi.Common.Decoder;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.Services.Views.Layout;
using WindowsClientApi.Streaming.MediaStreaming;
using WindowsClientApi.Common.RubicDecoder;
using Resources = Client.Properties.Resources;

namespace Client.Common.Decoder.Private;

/// <summary>
/// Every field is readonly and set once in the constructor, so the class keeps no per-call state
/// between requests.
/// </summary>
[SingleInstance]
internal class DecoderService : IDecoderService
{
    /// <summary>
    /// Kept as text because it is only formatted into the max-video-sources error message and never
    /// compared as a number.
    /// </summary>
    private const string MaxVideoSourcesDecoder = "999";
    /// <summary>
    /// Minimum camera count for a view to be sent. The split-view check also uses it as an exact
    /// count: a grid with exactly one camera is always accepted.
    /// </summary>
    private const int NumberOfCamerasToBeDecodeable = 1;
    private readonly IDecoderFacade decoderFacade;
    private readonly IDeviceCacheService deviceCacheService;
    private readonly INotificationService notificationService;
    private readonly IServerInformationService serverInformationService;
    private readonly ILicenseSubscriptionService licenseSubscriptionService;
    private readonly ILicenseInformationService licenseInformationService;
    private readonly IMissingPassphraseService missingPassphraseService;
    private readonly ICertificateAuthorityPassphraseHelper certificateAuthorityPassphraseHelper;
    private readonly IViewService viewService;
    private readonly IDevicePrivilegeCacheService devicePrivilegeCacheService;
    private readonly IUserPermissionsCacheService userPermissionsCacheService;
    private readonly ICameraCacheService cameraCacheService;
    private readonly ILiveViewUserSettings liveViewUserSettings;

    public DecoderService(
        IDecoderFacade decoderFacade,
        IDeviceCacheService deviceCacheService,
        INotificationService notificationService,
        IServerInformationService serverInformationService,
        ILicenseSubscriptionService licenseSubscriptionService,
        ILicenseInformationService licenseInformationService,
        IMissingPassphraseService missingPassphraseService,
        IViewService viewService,
        ICertificateAuthorityPassphraseHelper certificateAuthorityPassphraseHelper,
        IDevicePrivilegeCacheService devicePrivilegeCacheService,
        IUserPermissionsCacheService userPermissionsCacheService,
        ICameraCacheService cameraCacheService,
        ILiveViewUserSettings liveViewUserSettings)
    {
        this.decoderFacade = decoderFacade;
        this.deviceCacheService = deviceCacheService;
        this.notificationService = notificationService;
        this.serverInformationService = serverInformationService;
        this.licenseSubscriptionService = licenseSubscriptionService;
        this.licenseInformationService = licenseInformationService;
        this.missingPassphraseService = missingPassphraseService;
        this.viewService = viewService;
        this.certificateAuthorityPassphraseHelper = certificateAuthorityPassphraseHelper;
        this.userPermissionsCacheService = userPermissionsCacheService;
        this.devicePrivilegeCacheService = devicePrivilegeCacheService;
        this.cameraCacheService = cameraCacheService;
        this.liveViewUserSettings = liveViewUserSettings;
    }

    /// <summary>
    /// Keeps only NetworkVideoDecoder and QuadroVideoDecoder devices that are on one of the given
    /// servers and report capabilities. Devices without capabilities are skipped, so later code can
    /// read Capabilities without a null check. ToList returns a snapshot of the cache at call time.
    /// </summary>
    public IEnumerable<DecoderModel> GetDecoders(IEnumerable<ServerId> serverIds)
    {
        return deviceCacheService.DeviceList
            .Where(device =>
            {
                if (device.ProductType is ProductType.NetworkVideoDecoder or ProductType.QuadroVideoDecoder)
                {
                    return serverIds.Contains(device.ServerId) && device.DecoderCapabilities is not null;
                }

                return false;
            })
            .Select(device => new DecoderModel(new IdDto(device.ServerId, device.Id.Value), device.Name)
            {
                Capabilities = device.DecoderCapabilities,
                NetworkStatus = device.NetworkStatus,
                MaintenanceStatus = device.MaintenanceStatus
            }).ToList();
    }

    /// <summary>
    /// A null or empty input does nothing, including no passphrase prompt. For users who can manage
    /// the system, the passphrase prompt is awaited before anything is sent, so presentation waits
    /// for that dialog.
    /// </summary>
    public async Task PresentViewFramesAsync(IViewModelBase viewModel, DecoderModel decoderModel,
        IEnumerable<ViewFrame> viewFrames, CancellationToken ct)
    {
        if (viewFrames is null || !viewFrames.Any())
        {
            return;
        }

        if (userPermissionsCacheService.TotalPermissions.CanManageSystem)
        {
            await TrySetCertificateAuthorityPassphraseAsync(viewModel, decoderModel);
        }

        // Frames from servers other than the decoder's server are dropped silently here rather
        // than reported.
        var frames = viewFrames.Where(v => v.ServerId == decoderModel.DeviceId.ServerId).ToList();
        var decodableViewIds = new List<DecodableViewIdDto>();

        // A sequence is sent on its own only when it is the sole remaining frame. Its quality map
        // is built from every nested frame, so cameras inside nested grids are covered too.
        if (frames.Count() == 1 && frames.First() is SequenceViewFrame sequenceViewFrame)
        {
            if (!sequenceViewFrame.Id.HasValue)
            {
                Log.Warn("Sequence view frame needs to have an Id to be sent to decoder.");
                return;
            }

            var qualityLevelMapForSequence = BuildQualitySettings(sequenceViewFrame.GetAllViewFrames());
            await PresentSequenceAsync(decoderModel,
                new DecodableViewIdDto { ViewId = sequenceViewFrame.Id.Value, QualityLevelMap = qualityLevelMapForSequence }, ct);
            return;
        }

        // Example: frames [camera 7, grid 3] give two DTOs. The first has CameraId 7 and a map {7:
        // forced quality}. The second has ViewId 3 and a map built from the grid's direct layout
        // items. Frames without ids, and any other frame type, are skipped.
        foreach (var viewFrame in frames)
        {
            var qualityLevelMap = new Dictionary<int, QualityLevel>();
            switch (viewFrame)
            {
                case CameraViewFrame camera when camera.CameraId.HasValue:
                    qualityLevelMap.TryAdd(camera.CameraId.Value, liveViewUserSettings.GetForcedQuality(camera));
                    decodableViewIds.Add(new DecodableViewIdDto { CameraId = camera.CameraId.Value, QualityLevelMap = qualityLevelMap });
                    break;
                case GridViewFrame grid when grid.Id.HasValue:
                    decodableViewIds.Add(new DecodableViewIdDto { ViewId = grid.Id.Value, QualityLevelMap = BuildQualitySettings([viewFrame]) });
                    break;
            }
        }

        // If nothing survived the filtering, no request is made and no notification is shown.
        if (decodableViewIds.Any())
        {
            await PresentViewsInternalAsync(decoderModel, decodableViewIds);
        }
    }

    /// <summary>
    /// Recursive check. A camera must be in the camera cache and must not be virtual. A grid or
    /// sequence is decodable when at least one of its layout items is. Every other frame type
    /// returns false. The token is only passed down through the recursion.
    /// </summary>
    public bool IsViewDecodable(ViewFrame viewFrame, CancellationToken ct)
    {
        var cameraFrame = viewFrame as CameraViewFrame;
        var containerFrame = viewFrame as ContainerViewFrame;
        if (cameraFrame is null && containerFrame is null)
        {
            return false;
        }

        if (cameraFrame is not null)
        {
            if (cameraCacheService.FindCamera(new CameraId(cameraFrame.Camera.Id, cameraFrame.ServerId)) is null)
            {
                return false;
            }

            return cameraFrame.Camera?.IsVirtualCamera is not true;
        }

        return containerFrame is GridViewFrame or SequenceViewFrame && containerFrame.LayoutItems
            .Any(layoutItem => IsViewDecodable(layoutItem.ViewFrame, ct));
    }

    /// <summary>
    /// Returns the first failing reason, in a fixed order, or null when the frames can be decoded.
    /// Because the connection and maintenance check comes first, an unreachable decoder gets a
    /// message even when no frames are given.
    /// </summary>
    public string GetDecoderTooltip(DecoderModel decoder, IEnumerable<ViewFrame> viewFrames)
    {
        if (decoder.NetworkStatus != NetworkStatus.Connected || decoder.MaintenanceStatus != MaintenanceStatus.Normal)
        {
            return Resources.Decoder_DecoderIsNotAccessible;
        }

        if (viewFrames is null || !viewFrames.Any())
        {
            return null;
        }
        if (ContainsVirtualCamera(viewFrames))
        {
            return Resources.Decoder_VirtualCamerasNotSupported;
        }

        if (!ViewHasLicensedCamera(viewFrames))
        {
            return Resources.Decoder_CameraIsUnlicensed;
        }

        // The Muscha-only checks run between the licensing check and the stream limit, so their
        // messages take priority over the stream-count message.
        if (decoder.Capabilities.IsMuschaDevice)
        {
            if (!IsSameAmountCamerasAsGridsAndIsDecodable(viewFrames))
            {
                return Resources.Muscha_AmountOfCamerasMatchGrids;
            }

            if (!IsSequenceViewSupportedForMuscha(viewFrames))
            {
                return Resources.Muscha_NotSupportedSequenceView;
            }

            if (!IsSplitViewSupportedForMuscha(viewFrames))
            {
                return Resources.Muscha_NotSupportedSplitView.FormatUI(decoder.Name);
            }
        }
        if (GetTotalStreams(viewFrames) > decoder.Capabilities.MaxStreams)
        {
            return Resources.DecoderError_ViewExceedsMaximumStreams.FormatUI(decoder.Capabilities.MaxStreams);
        }

        // Server mismatch is checked last; the server name in the message is null if the server
        // information lookup finds nothing.
        if (DifferFromDecoderServer(decoder.DeviceId.ServerId, viewFrames))
        {
            return Resources.DecoderError_MultiServerSplitView.FormatUI(serverInformationService.TryGetServerInformation(decoder.DeviceId.ServerId)?.Name);
        }

        return null;
    }

    /// <summary>
    /// Boolean counterpart of GetDecoderTooltip. For non-Muscha decoders it checks only the stream
    /// limit, licensing and decoder status, not virtual cameras or server match. An empty or null
    /// frame set is never OK.
    /// </summary>
    public bool OkToDecodeViews(DecoderModel decoder, IEnumerable<ViewFrame> viewFrames)
    {
        if (viewFrames is null || !viewFrames.Any())
        {
            return false;
        }

        var totalStreams = GetTotalStreams(viewFrames);
        var withinMaximumStreams = totalStreams <= decoder.Capabilities.MaxStreams;

        if (decoder.Capabilities.IsMuschaDevice)
        {
            // The already computed stream total is passed in so that
            // IsSameAmountCamerasAsGridsAndIsDecodable does not walk the layouts a second time.
            return withinMaximumStreams
                && !ContainsVirtualCamera(viewFrames)
                && IsSameAmountCamerasAsGridsAndIsDecodable(viewFrames, totalStreams)
                && IsSequenceViewSupportedForMuscha(viewFrames)
                && IsSplitViewSupportedForMuscha(viewFrames)
                && ViewHasLicensedCamera(viewFrames)
                && decoder.NetworkStatus == NetworkStatus.Connected
                && decoder.MaintenanceStatus == MaintenanceStatus.Normal;
        }

        return withinMaximumStreams
            && ViewHasLicensedCamera(viewFrames)
            && decoder.NetworkStatus == NetworkStatus.Connected
            && decoder.MaintenanceStatus == MaintenanceStatus.Normal;
    }

    /// <summary>
    /// Admins get every decoder. For everyone else, Muscha decoders are kept only when their Id
    /// equals the DatabaseId of an id from the privilege cache, while non-Muscha decoders are
    /// always kept. The result lists the Muscha matches first, in privilege-id order, and yields
    /// one entry per matching id.
    /// </summary>
    public IList<DecoderModel> FilterDecodersWithAccess(bool isAdmin, IEnumerable<DecoderModel> decoders)
    {
        var filteredDecoders = new List<DecoderModel>();

        if (isAdmin)
        {
            filteredDecoders = decoders.ToList();
        }
        else
        {
            filteredDecoders.AddRange(devicePrivilegeCacheService.GetDeviceIdsWithAccess()
                .SelectMany(deviceId => decoders, (deviceId, decoder) => new { deviceId, decoder })
                .Where(a => a.decoder.Capabilities.IsMuschaDevice && a.decoder.DeviceId.Id == a.deviceId.DatabaseId)
                .Select(a => a.decoder));

            filteredDecoders.AddRange(decoders.Where(decoder => !decoder.Capabilities.IsMuschaDevice));
        }

        return filteredDecoders;
    }

    /// <summary>
    /// A camera frame counts as one stream, and a grid counts every camera item found by walking
    /// its nested folders and grids. Sequences and other frame types add nothing. Example: a camera
    /// plus a grid holding two cameras and a nested grid with one camera gives 1 + 3 = 4.
    /// </summary>
    private int GetTotalStreams(IEnumerable<ViewFrame> viewFrames)
    {
        var total = 0;
        foreach (var viewFrame in viewFrames)
        {
            switch (viewFrame)
            {
                case CameraViewFrame:
                    total++;
                    break;
                case GridViewFrame gridViewFrame:
                    total += GetAccessibleGridCameraViewFrameLayoutItems(gridViewFrame.LayoutItems).Count();
                    break;
            }
        }

        return total;
    }

    /// <summary>
    /// True as soon as one camera is licensed, whether it is a top-level frame or a camera found
    /// inside any container, including sequences. Unlicensed cameras next to a licensed one do not
    /// make this false.
    /// </summary>
    private bool ViewHasLicensedCamera(IEnumerable<ViewFrame> viewFrames)
    {
        if (viewFrames.OfType<CameraViewFrame>().Any(c => IsLicensed(c)))
        {
            return true;
        }

        var containers = viewFrames.OfType<ContainerViewFrame>();
        foreach (var container in containers)
        {
            if (GetAccessibleGridCameraViewFrameLayoutItems(container.LayoutItems).Select(s => s.ViewFrame).OfType<CameraViewFrame>().Any(c => IsLicensed(c)))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The ACSP development toggle selects the license source. When it is on, the check uses the
    /// device API mode and the camera's server id. When it is off, it uses the subscription service
    /// keyed by MAC address and the camera's ServerId.
    /// </summary>
    private bool IsLicensed(CameraViewFrame? camera)
    {
        if (camera is null)
        {
            return false;
        }

        return DevelopmentFeatures.ACSP
            ? licenseInformationService.IsDeviceLicensed(camera.Camera.Device.ApiMode, camera.CameraServerId)
            : licenseSubscriptionService.IsDeviceLicensed(camera.Camera.Device.MacAddress, camera.Camera.ServerId);
    }

    /// <summary>
    /// Iterative depth-first walk with an explicit stack instead of recursion. Folder and grid
    /// items push their child collections, camera items are collected, and other item types are
    /// ignored. A null collection, including the one pushed for a null child ViewFrame, is skipped.
    /// Because of the stack, nested cameras come after their parent's own cameras, not in layout
    /// order.
    /// </summary>
    private LayoutItemsCollection GetAccessibleGridCameraViewFrameLayoutItems(LayoutItemsCollection? layoutCollection)
    {
        var stack = new Stack<LayoutItemsCollection>(new[] { layoutCollection });
        var collection = new LayoutItemsCollection();

        while (stack.Any())
        {
            var current = stack.Pop();

            if (current is null)
            {
                continue;
            }

            foreach (var layoutItem in current)
            {
                switch (layoutItem.ViewType)
                {
                    case ViewType.Folder:
                        // The direct casts throw if an item's ViewType does not match the actual
                        // frame type; only a null frame passes through.
                        var folder = (FolderViewFrame)layoutItem.ViewFrame;
                        stack.Push(folder?.LayoutItems);
                        break;
                    case ViewType.Grid:
                        var grid = (ContainerViewFrame)layoutItem.ViewFrame;
                        stack.Push(grid?.LayoutItems);
                        break;
                    case ViewType.Camera:
                        collection.Add(layoutItem);
                        break;
                }
            }
        }

        return collection;
    }

    /// <summary>
    /// Accepted at once if any camera, any sequence, or a grid with exactly one camera is present,
    /// or if the AllowCustomSplitViews toggle is set. Otherwise the first container must match a
    /// default grid configuration.
    /// </summary>
    private bool IsSplitViewSupportedForMuscha(IEnumerable<ViewFrame> viewFrames)
    {
        if (viewFrames.OfType<CameraViewFrame>().Any() ||
            viewFrames.OfType<SequenceViewFrame>().Any() ||
            viewFrames.OfType<GridViewFrame>().Any(c => GetAccessibleGridCameraViewFrameLayoutItems(c.LayoutItems).Count() == NumberOfCamerasToBeDecodeable) ||
            DevelopmentFeatures.AllowCustomSplitViews)
        {
            return true;
        }

        var containerViewFrame = viewFrames.OfType<ContainerViewFrame>().FirstOrDefault();
        if (containerViewFrame is null)
        {
            return false;
        }

        // Matching needs the same number of items as the configuration's placeholders, and every
        // item must be a GridLayoutItem whose row, column, width and height find a placeholder.
        // Example: a four-item layout can only match a four-placeholder configuration.
        return DefaultGridConfigurations.GetGridConfigurations().Any(t => containerViewFrame.LayoutItems.Count() == t.Placeholders.Count &&
            containerViewFrame.LayoutItems.All(i => i is GridLayoutItem && DefaultGridConfigurations.GetMatchingPlaceHolder(t, ((GridLayoutItem)i).Row, ((GridLayoutItem)i).Column, ((GridLayoutItem)i).Width, ((GridLayoutItem)i).Height) is not null));
    }

    /// <summary>
    /// Only the first sequence is inspected. It is rejected if any frame nested anywhere inside it
    /// is a webpage or a map, and with no sequence the check passes.
    /// </summary>
    private bool IsSequenceViewSupportedForMuscha(IEnumerable<ViewFrame> viewFrames)
    {
        var sequenceViewFrame = viewFrames.OfType<SequenceViewFrame>().FirstOrDefault();
        if (sequenceViewFrame is null)
        {
            return true;
        }

        var vfchildren = sequenceViewFrame.GetAllViewFrames();

        return vfchildren.OfType<WebpageViewFrame>().Any() || vfchildren.OfType<MapViewFrame>().Any() ? false : true;
    }

    /// <summary>
    /// Cameras or sequences bypass this check. Otherwise the direct layout item count across all
    /// containers must equal the camera count and be at least one. Example: a grid with three
    /// cameras and one webpage gives 4 against 3, so the result is false.
    /// </summary>
    private bool IsSameAmountCamerasAsGridsAndIsDecodable(IEnumerable<ViewFrame> viewFrames, int? totalStreams = null)
    {
        if (viewFrames.OfType<CameraViewFrame>().Any() || viewFrames.OfType<SequenceViewFrame>().Any())
        {
            return true;
        }

        // Falls back to counting here when the caller did not pass a precomputed total;
        // GetDecoderTooltip relies on this.
        totalStreams = totalStreams == null ? GetTotalStreams(viewFrames) : totalStreams;
        return viewFrames.OfType<ContainerViewFrame>().Sum(s => s.LayoutItems.Count()) == totalStreams && totalStreams >= NumberOfCamerasToBeDecodeable;
    }

    /// <summary>
    /// A frame whose Camera is null counts as not virtual, both at the top level and inside
    /// containers.
    /// </summary>
    private bool ContainsVirtualCamera(IEnumerable<ViewFrame> viewFrames)
    {
        if (viewFrames.OfType<CameraViewFrame>().Any(v => v.Camera?.IsVirtualCamera ?? false))
        {
            return true;
        }

        var containers = viewFrames.OfType<ContainerViewFrame>();
        foreach (var container in containers)
        {
            if (GetAccessibleGridCameraViewFrameLayoutItems(container.LayoutItems).Select(s => s.ViewFrame).OfType<CameraViewFrame>().Any(c => c.Camera?.IsVirtualCamera ?? false))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// A CommunicationException is logged and swallowed, so the user sees no notification for it;
    /// any other exception reaches the caller.
    /// </summary>
    private async Task PresentSequenceAsync(DecoderModel decoderModel, DecodableViewIdDto decodableViewIdDto,
        CancellationToken ct)
    {
        Log.Info($"Sending sequence view to Network Video Decoder {decoderModel.Name}");
        DecoderResponseDto response;
        try
        {
            response = await decoderFacade.PresentSequenceAsync(decoderModel.DeviceId, decodableViewIdDto, ct);
        }
        catch (CommunicationException e)
        {
            Log.Warn(e);
            return;
        }

        HandleDecoderResponse(decoderModel, response);
    }

    private async Task PresentViewsInternalAsync(DecoderModel decoderModel, IEnumerable<DecodableViewIdDto> views)
    {
        Log.Info($"Sending view(s) to Network Video Decoder {decoderModel.Name}");
        DecoderResponseDto response;
        try
        {
            // The request is sent with CancellationToken.None; no caller token is available in
            // this method.
            response = await decoderFacade.PresentViewsAsync(decoderModel.DeviceId, views.ToList(), CancellationToken.None);
        }
        catch (CommunicationException e)
        {
            Log.Warn(e);
            return;
        }

        HandleDecoderResponse(decoderModel, response);
    }

    /// <summary>
    /// A notification appears only when the response lists errors and CreateNotification produced a
    /// non-empty message.
    /// </summary>
    private void HandleDecoderResponse(DecoderModel decoderModel, DecoderResponseDto response)
    {
        if (!response.Errors.Any())
        {
            return;
        }

        var notification = CreateNotification(decoderModel, response);

        if (notification is null)
        {
            return;
        }

        notificationService.ShowNotification(notification);
    }

    /// <summary>
    /// Errors are reduced to one per DeviceId, and at most five devices are examined. For most
    /// codes a message replaces the previous one, and the loop stops at the first error whose case
    /// sets errorTooltipMessage.
    /// </summary>
    private Notification? CreateNotification(DecoderModel decoder, DecoderResponseDto response)
    {
        var title = string.Format(CultureInfo.CurrentCulture, Resources.DecoderError_Title, decoder.Name);
        string? errorMessage = null;

        foreach (var decoderError in response.Errors.GroupBy(e => e.DeviceId).Select(grp => grp.First()).Take(5))
        {
            var camera = deviceCacheService.DeviceList.FirstOrDefault(d => d.Id.Value == decoderError.DeviceId);
            // The generic camera label is used only when the error carries no name and the device
            // is not in the cache. Model and address are used only when Name is null.
            var cameraName = string.IsNullOrEmpty(decoderError.Name) && camera is null ? Resources.Camera : decoderError.Name ?? (camera?.Model + " - " + camera?.DisplayAddress);
            var errorTooltipMessage = false;

            switch (decoderError.ResponseCode)
            {
                case DecoderResponseCodeDto.FailedToCreateUser:
                    errorMessage = string.Format(CultureInfo.CurrentCulture, Resources.RubicError_FailedToCreateUser, cameraName);
                    break;
                case DecoderResponseCodeDto.FailedToFindCamera:
                    // This case appends instead of replacing, so several missing cameras build one
                    // combined message. A later replacing case overwrites that text, and += onto
                    // null gives just the new text.
                    errorMessage += string.Format(CultureInfo.CurrentCulture, Resources.DecoderError_FailedToFindCamera, cameraName);
                    break;
                case DecoderResponseCodeDto.InternalError:
                    errorMessage = Resources.DecoderError_InternalError;
                    errorTooltipMessage = true;
                    break;
                case DecoderResponseCodeDto.OutOfResources:
                    errorMessage = Resources.RubicError_OutOfResources;
                    errorTooltipMessage = true;
                    break;
                case DecoderResponseCodeDto.CommunicationError:
                    errorMessage = Resources.DecoderError_CommunicationError;
                    errorTooltipMessage = true;
                    break;
                case DecoderResponseCodeDto.CameraNotSupported:
                    errorMessage = string.Format(CultureInfo.CurrentCulture, Resources.RubicError_CameraNotSupported, cameraName);
                    errorTooltipMessage = true;
                    break;
                case DecoderResponseCodeDto.CouldNotFindSupportedResolution:
                    errorMessage = string.Format(CultureInfo.CurrentCulture, Resources.DecoderError_CouldNotFindSupportedResolution, cameraName);
                    errorTooltipMessage = true;
                    break;
                case DecoderResponseCodeDto.MuschaMaxStreamsReached:
                    errorMessage = Resources.MuschaError_NotSupportedView;
                    errorTooltipMessage = true;
                    break;
                case DecoderResponseCodeDto.MuschaStreamNotAllowed:
                    errorMessage = Resources.MuschaError_UserHasNoCameraPermission;
                    errorTooltipMessage = true;
                    break;
                case DecoderResponseCodeDto.MuschaStreamIsUnlicensed:
                    errorMessage = string.Format(CultureInfo.CurrentCulture, Resources.MuschaError_CameraIsUnlicensed, cameraName);
                    errorTooltipMessage = true;
                    break;
                case DecoderResponseCodeDto.MuschaMaxStreamsPermitted:
                    errorMessage = Resources.MuschaError_MaxStreamsIsReached;
                    errorTooltipMessage = true;
                    break;
                case DecoderResponseCodeDto.MuschaCameraMissingCredentials:
                    errorMessage = string.Format(CultureInfo.CurrentCulture, Resources.MuschaError_CameraIsMissingCredentials, cameraName);
                    errorTooltipMessage = true;
                    break;
                case DecoderResponseCodeDto.MuschaMaxVideoSources:
                    errorMessage = string.Format(CultureInfo.CurrentCulture, Resources.MuschaError_MaxVideoSourcesIsReached, MaxVideoSourcesDecoder);
                    errorTooltipMessage = true;
                    break;
            }

            // A code not listed above leaves the message and the flag unchanged, so the loop moves
            // on to the next device.
            if (errorTooltipMessage)
            {
                break;
            }
        }

        // Returns null when no handled code produced text, which tells HandleDecoderResponse to
        // show nothing.
        return !string.IsNullOrEmpty(errorMessage) ? new Notification(title, errorMessage) : null;
    }

    /// <summary>
    /// Camera frames are keyed by their view frame Id and grid entries by each layout item's
    /// ViewFrameId. Only a grid's direct items are read, with no walk into nested grids. TryAdd
    /// keeps the first quality when an id repeats, and any other frame type adds nothing.
    /// </summary>
    private IDictionary<int, QualityLevel> BuildQualitySettings(IEnumerable<ViewFrame> viewFrames)
    {
        var qualityLevelMap = new Dictionary<int, QualityLevel>();

        foreach (var viewFrame in viewFrames)
        {
            switch (viewFrame)
            {
                case CameraViewFrame cameraViewFrame when viewFrame.Id.HasValue:
                    qualityLevelMap.TryAdd(viewFrame.Id.Value, liveViewUserSettings.GetForcedQuality(cameraViewFrame));
                    break;
                case GridViewFrame gridViewFrame:
                {
                    foreach (var layoutItem in gridViewFrame.LayoutItems)
                    {
                        if (layoutItem.ViewFrameId.HasValue)
                        {
                            qualityLevelMap.TryAdd(layoutItem.ViewFrameId.Value, liveViewUserSettings.GetForcedQuality(layoutItem.ViewFrame));
                        }
                    }

                    break;
                }
            }
        }

        return qualityLevelMap;
    }

    /// <summary>
    /// True when any camera, top-level or nested in a container, is on a server other than the
    /// decoder's. The first frame of any other type ends the scan with false, so frames after it
    /// are not checked.
    /// </summary>
    private bool DifferFromDecoderServer(ServerId decoderServerId, IEnumerable<ViewFrame> viewFrames)
    {
        foreach (var viewFrame in viewFrames)
        {
            switch (viewFrame)
            {
                case CameraViewFrame cameraViewFrame:
                {
                    if (cameraViewFrame.CameraServerId != decoderServerId)
                    {
                        return true;
                    }

                    break;
                }
                case ContainerViewFrame containerViewFrame:
                {
                    if (GetAccessibleGridCameraViewFrameLayoutItems(containerViewFrame.LayoutItems).Select(l => l.ViewFrame as CameraViewFrame).OfType<CameraViewFrame>().Any(l => l.CameraServerId != decoderServerId))
                    {
                        return true;
                    }

                    break;
                }
                default:
                    return false;
            }
        }

        return false;
    }

    /// <summary>
    /// Asks the helper for the passphrase of the decoder's server when one is needed, with the
    /// given view model as dialog owner. An expired certificate authority shows an error box. A
    /// newly entered passphrase is passed on to the missing-passphrase handling for that one
    /// server. The remaining listed results need no action, and an unlisted result throws.
    /// </summary>
    private async Task TrySetCertificateAuthorityPassphraseAsync(IViewModelBase viewModel, DecoderModel decoderModel)
    {
        var getPassphraseResult =
            await this.certificateAuthorityPassphraseHelper.TryGetPassphraseIfNeededAsync(decoderModel.DeviceId.ServerId, new PasswordDialogViewModel(), viewModel);
        switch (getPassphraseResult.ResultType)
        {
            case TryGetPassphraseResultType.CertificateAuthorityExpired:
                viewService.ShowMessageBoxWithTelemetry(
                    viewModel,
                    Resources.SetHttpsConfigurationCommand_FailedCaExpired,
                    Resources.SetHttpsConfigurationDialog_Title,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error,
                    UserInteractionTelemetryResources.SetHttpsConfigurationFailedCaExpired);
                break;
            case TryGetPassphraseResultType.UserAddedPassphrase:
                await this.missingPassphraseService.HandleMissingPassphraseAsync(viewModel, new List<ServerId>() { decoderModel.DeviceId.ServerId }, getPassphraseResult.Passphrase);
                break;
            case TryGetPassphraseResultType.AlreadyExists:
            case TryGetPassphraseResultType.Canceled:
            case TryGetPassphraseResultType.CertificateAuthorityMissing:
            case TryGetPassphraseResultType.UserAddedEmptyPassphrase:
                break;
            default:
                throw Asserter.FailException($"Unknown passphrase result code {getPassphraseResult.ResultType}");
        }
    }
}
