/*
 * Turns view frame DTOs received from servers into the client's ViewFrame tree. Convert maps a
 * single DTO to a frame by its runtime type and takes camera and device models from the caches.
 * CreateRootViewFrame first converts the whole list, then links each container to its children
 * through layout items. Each link is resolved by matching a layout item's ViewId and ViewServerId
 * against the converted frames, so a child that failed to convert leaves its layout item without a
 * frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Telvonex.Core.Contracts;
using Telvonex.Core.Text;
using Client.Common.Cache.Cameras;
using Client.Common.Cache.ComponentWebPages;
using Client.Common.Cache.Devices;
using Client.Common.Cameras.Data;
using Client.Configuration.Cameras.ViewSettings;
using Client.Management.Common.Devices;
using Client.Views.Data;
using Client.Views.Map;
using WindowsClientApi.Services.Views.Layout;
using WindowsClientApi.Services.Views.ViewFrame;
using NamePosition = Client.Views.Map.NamePosition;

namespace Client.Common.Cache.Views.Private
{
    public class ViewFrameService : IViewFrameService
    {
        private readonly IDeviceCacheService deviceCacheService;
        private readonly ICameraCacheService cameraCacheService;
        private readonly IWebPageCacheService webPageCacheService;

        public ViewFrameService(IDeviceCacheService deviceCacheService,
                                ICameraCacheService cameraCacheService,
                                IWebPageCacheService webPageCacheService)
        {
            this.deviceCacheService = deviceCacheService;
            this.cameraCacheService = cameraCacheService;
            this.webPageCacheService = webPageCacheService;
        }

        public ViewFrame? Convert(ViewFrameDto dto)
        {
            // The switch tests the DTO's runtime type. Any DTO type not listed here gives null,
            // and CreateRootViewFrame drops it.
            ViewFrame? viewFrame = dto switch
            {
                CameraViewFrameDto camViewDto => ToCameraViewFrame(camViewDto),
                FolderViewFrameDto folderViewDto => ToFolderViewFrame(folderViewDto),
                WebpageViewFrameDto webpageViewFrameDto => ToWebpageViewFrame(webpageViewFrameDto),
                HotspotViewFrameDto hotspotViewFrameDto => ToHotspotViewFrame(hotspotViewFrameDto),
                GridViewFrameDto gridViewFrameDto => ToGridViewFrame(gridViewFrameDto),
                DeviceViewFrameDto deviceViewFrameDto => ToDeviceViewFrame(deviceViewFrameDto),
                LabelViewFrameDto labelViewFrameDto => ToLabelViewFrame(labelViewFrameDto),
                SequenceViewFrameDto sequenceViewFrameDto => ToSequenceViewFrame(sequenceViewFrameDto),
                MapViewFrameDto mapViewFrameDto => ToMapViewFrame(mapViewFrameDto),
                _ => null
            };

            if (viewFrame == null)
            {
                return null;
            }

            // Access flags are copied here once for every frame kind, instead of inside each
            // builder.
            viewFrame.HasEditAccess = dto.HasEditAccess;
            viewFrame.HasMoveAccess = dto.HasMoveAccess;
            viewFrame.HasRemoveAccess = dto.HasRemoveAccess;

            return viewFrame;
        }

        public RootViewFrame? CreateRootViewFrame(IReadOnlyList<ViewFrameDto> dtos)
        {
            // All frames are converted before Connect runs, so a layout item can refer to a frame
            // listed later in dtos. OfType drops the nulls left by unsupported DTO types.
            List<ViewFrame> viewFrames = dtos.Select(Convert).OfType<ViewFrame>().ToList();
            Connect(dtos, viewFrames);

            // If several root frames exist, only the first in DTO order is returned. If there is
            // none, the result is null.
            ViewFrame? rootViewFrame = viewFrames.FirstOrDefault(v => v is RootViewFrame);

            return (RootViewFrame?)rootViewFrame;
        }

        private static void Connect(IReadOnlyList<ViewFrameDto> dtos, IReadOnlyList<ViewFrame> viewFrames)
        {
            foreach (ViewFrameDto dto in dtos)
            {
                // Only DTOs that implement IContainerViewFrameDto carry layout items; every other
                // DTO is a leaf and is skipped.
                if (dto is not IContainerViewFrameDto viewFrameDto)
                {
                    continue;
                }

                // The container's own converted frame is looked up here. If it was not converted,
                // or is not a ContainerViewFrame, its layout items are ignored.
                if (GetViewFrame(dto.Id, dto.ServerId, viewFrames) is not ContainerViewFrame containerViewFrame)
                {
                    continue;
                }

                foreach (LayoutItemDto cameraLayoutItem in viewFrameDto.LayoutItems)
                {
                    // The frame is null when the item has no ViewId or no converted frame matches,
                    // and the layout item is still created with that null frame. One frame object
                    // can be referenced by items in several containers.
                    ViewFrame? frame = GetViewFrame(cameraLayoutItem.ViewId, cameraLayoutItem.ViewServerId, viewFrames);
                    CreateAndConnectLayoutItem(containerViewFrame, cameraLayoutItem, frame);
                }
            }
        }

        /// <summary>
        /// Builds the layout item type that matches the DTO, copies the shared fields and appends
        /// the item to its owner, so items keep the order of the DTO's LayoutItems list.
        /// </summary>
        private static void CreateAndConnectLayoutItem(ContainerViewFrame owner, LayoutItemDto item, ViewFrame? frame)
        {
            // A folder item directly under the root frame becomes a ViewGroupLayoutItem, and under
            // any other container a GroupLayoutItem. Grid items get a DigitalPreset built from the
            // DTO's preset name. An unknown item type throws, which aborts the whole
            // CreateRootViewFrame call.
            LayoutItem layoutItem = item switch
            {
                FolderLayoutItemDto => owner is RootViewFrame
                                        ? new ViewGroupLayoutItem(item.Id, item.Version, item.ServerId)
                                        : new GroupLayoutItem(item.Id, item.Version, item.ServerId),
                GridLayoutItemDto gridLayoutItem => new GridLayoutItem(item.Id, item.Version, item.ServerId)
                {
                    Column = gridLayoutItem.Column,
                    Row = gridLayoutItem.Row,
                    Width = gridLayoutItem.Width,
                    Height = gridLayoutItem.Height,
                    Preset = new DigitalPreset(-1, gridLayoutItem.DigitalPresetName, 0, 0, 0)
                },
                SequenceLayoutItemDto sequenceLayoutItem => new SequenceLayoutItem(item.Id, item.Version, item.ServerId)
                {
                    DwellTime = sequenceLayoutItem.DwellTime,
                    Preset = new Preset(sequenceLayoutItem.PresetName, sequenceLayoutItem.PresetToken)
                },
                MapLayoutItemDto mapLayoutItem => new MapLayoutItem(item.Id, item.Version, item.ServerId)
                {
                    IconParameters = Convert(mapLayoutItem.IconParametersDto),
                    LabelParameters = Convert(mapLayoutItem.LabelParametersDto),
                    PosX = mapLayoutItem.PosX,
                    PosY = mapLayoutItem.PosY
                },
                HotspotLayoutItemDto => new HotspotLayoutItem(item.Id, item.Version, item.ServerId),
                _ => throw new ArgumentOutOfRangeException(nameof(item), item, Txt.I($"Unknown layout item type"))
            };

            // Both the raw view ids and the resolved frame are stored, so the ids stay available
            // when the lookup found no frame.
            layoutItem.ViewFrameId = item.ViewId;
            layoutItem.ViewServerId = item.ViewServerId;
            layoutItem.ViewType = item.ViewType;
            layoutItem.ViewFrame = frame;
            layoutItem.ParentId = owner.Id;
            layoutItem.Parent = owner;
            layoutItem.LayoutIndex = item.Index;
            layoutItem.ForcedQuality = item.QualityLevel;

            owner.LayoutItems.Add(layoutItem);
        }

        private static LabelParameters? Convert(LabelParametersDto? dto)
        {
            // A missing DTO gives null. The color is rebuilt from separate red, green and blue
            // bytes, and Color.FromRgb makes it fully opaque.
            return dto != null
                       ? new LabelParameters
                       {
                           Rotation = dto.Rotation,
                           ItalicFont = dto.ItalicFont,
                           UnderlineFont = dto.UnderlineFont,
                           LabelSize = dto.Size,
                           LabelColor = Color.FromRgb(dto.LabelColorR, dto.LabelColorG, dto.LabelColorB)
                       }
                       : null;
        }

        /// <summary>
        /// Uses the same null rule as the label conversion. The name position is mapped by its own
        /// Convert overload, and all three colors are built from RGB bytes.
        /// </summary>
        private static IconParameters? Convert(IconParametersDto? dto)
        {
            return dto != null
                       ? new IconParameters
                       {
                           MapIconSize = dto.MapIconSize,
                           ShowIconName = dto.ShowName,
                           SelectedNamePosition = Convert(dto.NamePosition),
                           IconTemplateKey = dto.IconTemplateKey,
                           IconColor = Color.FromRgb(dto.IconColorR, dto.IconColorG, dto.IconColorB),
                           ShowCoverageArea = dto.ShowCoverageArea,
                           ShowDirectionArrow = dto.ShowDirectionArrow,
                           MaxNameLines = dto.NameMaxLines,
                           CoverageAreaRange = dto.CoverageAreaRange,
                           CoverageAreaWidth = dto.CoverageAreaWidth,
                           CoverageAreaRotation = dto.CoverageAreaRotation,
                           CoverageAreaFlashOnActivity = dto.CoverageAreaFlashOnActivity,
                           CoverageAreaColor = Color.FromRgb(dto.CoverageAreaColorR, dto.CoverageAreaColorG, dto.CoverageAreaColorB),
                           ShowRecordingIndicators = dto.ShowRecordingIndicators,
                           ShowVideoRecordingIndicator = dto.ShowVideoRecordingIndicator,
                           ShowMotionRecordingIndicator = dto.ShowMotionRecordingIndicator,
                           ShowObjectDetectionRecordingIndicator = dto.ShowObjectDetectionRecordingIndicator,
                           ShowActionRuleRecordingIndicator = dto.ShowActionRuleRecordingIndicator,
                           SmallRecordingIndicators = dto.SmallRecordingIndicators
                       }
                       : null;
        }

        /// <summary>
        /// Only Bottom and Top are supported. Any other value throws, which aborts the icon
        /// conversion and the map layout item that needs it.
        /// </summary>
        private static NamePosition Convert(WindowsClientApi.Services.Views.Layout.NamePosition namePosition)
        {
            switch (namePosition)
            {
                case WindowsClientApi.Services.Views.Layout.NamePosition.Bottom:
                    return NamePosition.Bottom;
                case WindowsClientApi.Services.Views.Layout.NamePosition.Top:
                    return NamePosition.Top;
                default:
                    throw Asserter.FailException("{0} not supported: {1}", nameof(NamePosition), namePosition);
            }
        }

        private static FolderViewFrame ToFolderViewFrame(FolderViewFrameDto dto)
        {
            FolderViewFrame viewFrameData;

            if (dto.IsRoot)
            {
                // A root folder becomes a RootViewFrame, the kind that CreateRootViewFrame
                // returns. The fixed string goes to its constructor, and Name is still set from
                // the DTO below for both kinds.
                viewFrameData = new RootViewFrame(dto.Id, dto.Version, dto.ServerId, "Server folder");
            }
            else
            {
                viewFrameData = new GroupViewFrame(dto.Id, dto.Version, dto.ServerId);
            }

            viewFrameData.Name = dto.Name;

            return viewFrameData;
        }

        private CameraViewFrame ToCameraViewFrame(CameraViewFrameDto dto)
        {
            // The CameraModel comes from the camera cache through FindOrCreatePlaceholder, keyed
            // by the DTO's camera id and server id.
            CameraModel camera = cameraCacheService.FindOrCreatePlaceholder(new CameraId(dto.CameraId.Id, dto.CameraId.ServerId));

            return new CameraViewFrame(dto.Id, dto.Version, dto.ServerId)
            {
                Name = dto.Name,
                Camera = camera
            };
        }

        private WebpageViewFrame ToWebpageViewFrame(WebpageViewFrameDto dto)
        {
            string uriString = dto.Url;

            if (!uriString.Contains("://", StringComparison.Ordinal))
            {
                uriString = "http://" + uriString;
            }

            return new WebpageViewFrame(dto.Id, dto.Version, dto.ServerId)
            {
                Name = dto.Name,
                Uri = uriString,
                WebPageId = dto.WebPageId
            };
        }

        private static HotspotViewFrame ToHotspotViewFrame(HotspotViewFrameDto dto)
        {
            return new HotspotViewFrame(dto.Id,
                                        dto.Version,
                                        dto.ServerId,
                                        dto.IsDynamicHotspot,
                                        dto.MinimumCellCount,
                                        dto.MaximumCellCount,
                                        dto.CountdownRemoveView,
                                        dto.CountdownVisibility,
                                        dto.MuteIncomingAudio,
                                        dto.AllowManualClickNavigation,
                                        dto.AllowHotkeyNavigation)
            {
                Name = dto.Name
            };
        }

        private static LabelViewFrame ToLabelViewFrame(LabelViewFrameDto dto)
        {
            return new LabelViewFrame(dto.Id, dto.Version, dto.ServerId)
            {
                Name = dto.Name
            };
        }

        private static SequenceViewFrame ToSequenceViewFrame(SequenceViewFrameDto dto)
        {
            return new SequenceViewFrame(dto.Id, dto.Version, dto.ServerId)
            {
                Name = dto.Name
            };
        }

        private static GridViewFrame ToGridViewFrame(GridViewFrameDto dto)
        {
            // Rows map to Height and Columns to Width. A DTO with 2 rows and 3 columns gives
            // Height 2 and Width 3.
            return new GridViewFrame(dto.Id, dto.Version, dto.ServerId)
            {
                Name = dto.Name,
                Height = dto.Rows,
                Width = dto.Columns
            };
        }

        private static MapViewFrame ToMapViewFrame(MapViewFrameDto dto)
        {
            // Only the map image's file name and checksum are kept in the frame.
            return new MapViewFrame(dto.Id, dto.Version, dto.ServerId)
            {
                Name = dto.Name,
                MapImage = new MapImage
                {
                    FileName = dto.FileName,
                    Checksum = dto.Checksum
                }
            };
        }

        private DeviceViewFrame ToDeviceViewFrame(DeviceViewFrameDto dto)
        {
            // As for cameras, the DeviceModel comes from the device cache through
            // FindOrCreatePlaceholder, keyed by device id and server id.
            DeviceModel device = deviceCacheService.FindOrCreatePlaceholder(new DeviceId(dto.DeviceId.Id, dto.DeviceId.ServerId));

            return new DeviceViewFrame(dto.Id, dto.Version, dto.ServerId)
            {
                Name = dto.Name,
                Device = device
            };
        }

        /// <summary>
        /// Finds a frame by id and server with a linear search. A null id gives null, and when
        /// several frames match, the first in list order wins.
        /// </summary>
        private static ViewFrame? GetViewFrame(int? viewId, Guid viewServerId, IReadOnlyList<ViewFrame> viewFrames)
        {
            if (viewId.HasValue)
            {
                // The frame's ServerId is cast to Guid so it can be compared with the layout
                // item's server id.
                return viewFrames.FirstOrDefault(f => f.Id == viewId && (Guid)f.ServerId == viewServerId);
            }

            return null;
        }
    }
}
