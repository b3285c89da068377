/*
 * Converts live-view layouts in both directions between domain objects (view frames and their
 * layout items) and the DTOs used to exchange them. Each direction has a dispatcher that tests the
 * runtime type and forwards to a type-specific overload. Container frames convert their items, and
 * item converters to DTO either embed a nested frame by recursing into the frame dispatcher or
 * refer to it by Id, depending on IsNewDatabaseModel. Converting to domain objects resolves camera
 * and device references through ServiceLocator caches, creating placeholders when a lookup fails.
 * Converting sequence, root and map frames to DTOs also rewrites LayoutIndex on the domain items
 * being converted.
 */
using System;
using System.Collections.Generic;
using CA.Core.FeatureToggling;
using Client.Common;
using Client.Common.Cache;
using Client.Common.Cameras.Data;
using Client.Common.Cameras.Process;
using Client.Common.Cache.Cameras;
using Client.Common.Cache.Devices;
using Client.Configuration.Cameras.ViewSettings;
using Client.Management.Common.Devices;
using WindowsClientApi.Video.LiveViewLayout;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;

namespace Client.LiveView.Views.Data
{
    /// <summary>
    /// Stateless static helper. The only outside state it touches is what ServiceLocator hands back
    /// while building domain objects. Overloads are picked at compile time from the static type of
    /// the argument, so a caller holding only a base type goes through the dispatchers below.
    /// </summary>
    internal static class DtoDOConverter
    {
        /// <summary>
        /// Tests the DTO against each known frame type in a fixed order and hands it to the
        /// matching overload; the first test that matches wins. A null argument matches no test and
        /// reaches the throw, where GetType() raises NullReferenceException.
        /// </summary>
        internal static ViewFrame ConvertToDO(ViewFrameDto viewFrameDto)
        {
            if (viewFrameDto is CameraViewFrameDto)
            {
                return ConvertToDO(viewFrameDto as CameraViewFrameDto);
            }
            else if (viewFrameDto is GridViewFrameDto)
            {
                return ConvertToDO(viewFrameDto as GridViewFrameDto);
            }
            else if (viewFrameDto is SalvoViewFrameDto)
            {
                return ConvertToDO(viewFrameDto as SalvoViewFrameDto);
            }
            else if (viewFrameDto is ViewRootDto)
            {
                return ConvertToDO(viewFrameDto as ViewRootDto);
            }
            else if (viewFrameDto is HotspotViewFrameDto)
            {
                return ConvertToDO(viewFrameDto as HotspotViewFrameDto);
            }
            else if (viewFrameDto is MapViewFrameDto)
            {
                return ConvertToDO(viewFrameDto as MapViewFrameDto);
            }
            else if (viewFrameDto is WebpageViewFrameDto)
            {
                return ConvertToDO(viewFrameDto as WebpageViewFrameDto);
            }
            else if (viewFrameDto is GroupViewFrameDto)
            {
                return ConvertToDO(viewFrameDto as GroupViewFrameDto);
            }
            else if (viewFrameDto is AuxDeviceViewFrameDto)
            {
                return ConvertToDO(viewFrameDto as AuxDeviceViewFrameDto);
            }
            // Reached for any frame DTO type without a branch above. The message carries the
            // runtime type name so the missing case can be identified.
            throw new InvalidOperationException("Could not convert type " + viewFrameDto.GetType().ToString());
        }

        /// <summary>
        /// Tries every domain frame type with an as-cast first, then returns from the first branch
        /// whose cast succeeded. A null argument leaves all casts null and falls through to the
        /// throw, where GetType() raises NullReferenceException.
        /// </summary>
        internal static ViewFrameDto ConvertToDto(ViewFrame viewFrame)
        {
            var cameraViewFrame = viewFrame as CameraViewFrame;
            var rootViewFrame = viewFrame as RootViewFrame;
            var gridViewFrame = viewFrame as GridViewFrame;
            var sequenceViewFrame = viewFrame as SequenceViewFrame;
            var hotspot = viewFrame as HotspotViewFrame;
            var mapViewFrame = viewFrame as MapViewFrame;
            var httpLiveCamera = viewFrame as WebpageViewFrame;
            var groupViewFrame = viewFrame as GroupViewFrame;
            var serverViewFrame = viewFrame as AuxDeviceViewFrame;

            if (cameraViewFrame != null)
            {
                return ConvertToDto(cameraViewFrame);
            }
            else if (rootViewFrame != null)
            {
                return ConvertToDto(rootViewFrame);
            }
            else if (gridViewFrame != null)
            {
                return ConvertToDto(gridViewFrame);
            }
            else if (sequenceViewFrame != null)
            {
                return ConvertToDto(sequenceViewFrame);
            }
            else if (hotspot != null)
            {
                return ConvertToDto(hotspot);
            }
            else if (mapViewFrame != null)
            {
                return ConvertToDto(mapViewFrame);
            }
            else if (httpLiveCamera != null)
            {
                return ConvertToDto(httpLiveCamera);
            }
            else if (groupViewFrame != null)
            {
                return ConvertToDto(groupViewFrame);
            }
            else if (serverViewFrame != null)
            {
                return ConvertToDto(serverViewFrame);
            }
            // Thrown for any ViewFrame subclass with no branch above.
            throw new InvalidOperationException("Could not convert type " + viewFrame.GetType().ToString());
        }

        /// <summary>
        /// A frame for which IsNewDatabaseModel is true gets a DTO built from its name only.
        /// Otherwise Id and Version are read through .Value, so both must be set or Nullable throws
        /// InvalidOperationException.
        /// </summary>
        internal static CameraViewFrameDto ConvertToDto(CameraViewFrame cameraViewFrame)
        {
            CameraViewFrameDto cameraViewFrameDto = null;

            if (cameraViewFrame.IsNewDatabaseModel())
            {
                cameraViewFrameDto = new CameraViewFrameDto(cameraViewFrame.Name);
            }
            else
            {
                cameraViewFrameDto = new CameraViewFrameDto(cameraViewFrame.Id.Value,
                    cameraViewFrame.Version.Value,
                    cameraViewFrame.Name);
            }

            // Access flags are copied after construction, so they apply whichever constructor was
            // used.
            cameraViewFrameDto.HasAccess = cameraViewFrame.HasAccess;
            cameraViewFrameDto.HasEditAccess = cameraViewFrame.HasEditAccess;

            // The camera reference is copied only when a camera is attached and has an Id.
            // Otherwise CameraId keeps the DTO's default, and the reverse conversion reads a zero
            // CameraId as "no camera".
            if (cameraViewFrame.Camera != null && cameraViewFrame.Camera.Id.HasValue)
            {
                cameraViewFrameDto.CameraId = cameraViewFrame.Camera.Id.Value;
                cameraViewFrameDto.CameraServerId = (Guid) cameraViewFrame.Camera.ServerId;
            }
            else
            {
                Log.Info("ConvertToDto - CameraViewFrame, camera == null");
            }
            return cameraViewFrameDto;
        }

        /// <summary>
        /// Same new-versus-existing split as the camera frame, with the grid's Width and Height
        /// added. The reverse conversion reads these back from TotalWidth and TotalHeight.
        /// </summary>
        internal static GridViewFrameDto ConvertToDto(GridViewFrame gridViewFrame)
        {
            GridViewFrameDto gridViewFrameDto = null;

            if (gridViewFrame.IsNewDatabaseModel())
            {
                gridViewFrameDto = new GridViewFrameDto(gridViewFrame.Name, gridViewFrame.Width, gridViewFrame.Height);
            }
            else
            {
                gridViewFrameDto = new GridViewFrameDto(gridViewFrame.Id.Value,
                    gridViewFrame.Version.Value,
                    gridViewFrame.Name,
                    gridViewFrame.Width,
                    gridViewFrame.Height);
            }

            // The typed foreach casts each element to GridLayoutItem. A grid holding any other
            // item type throws InvalidCastException here.
            foreach (GridLayoutItem layoutItem in gridViewFrame.LayoutItems)
            {
                GridLayoutItemDto layoutItemDto = ConvertToDto(layoutItem);
                gridViewFrameDto.LayoutItems.Add(layoutItemDto);
            }

            gridViewFrameDto.HasAccess = gridViewFrame.HasAccess;
            gridViewFrameDto.HasEditAccess = gridViewFrame.HasEditAccess;
            return gridViewFrameDto;
        }

        /// <summary>
        /// Builds a salvo DTO from a sequence frame. The trailing constructor argument is a literal
        /// 0 in both branches.
        /// </summary>
        internal static SalvoViewFrameDto ConvertToDto(SequenceViewFrame sequenceViewFrame)
        {
            SalvoViewFrameDto salvoViewFrameDto = null;

            if (sequenceViewFrame.IsNewDatabaseModel())
            {
                salvoViewFrameDto = new SalvoViewFrameDto(sequenceViewFrame.Name, 0);
            }
            else
            {
                salvoViewFrameDto = new SalvoViewFrameDto(sequenceViewFrame.Id.Value,
                    sequenceViewFrame.Version.Value,
                    sequenceViewFrame.Name,
                    0);
            }

            // Renumbers the domain items by their list position before converting them, so the
            // DTO's indices follow the current order. For example, three items stored with indices
            // 5, 2, 9 leave as 0, 1, 2, and the domain items themselves keep the new values.
            int layoutIndex = 0;
            foreach (SalvoLayoutItem layoutItem in sequenceViewFrame.LayoutItems)
            {
                layoutItem.LayoutIndex = layoutIndex++;
                SalvoLayoutItemDto layoutItemDto = ConvertToDto(layoutItem);
                salvoViewFrameDto.LayoutItems.Add(layoutItemDto);
            }

            salvoViewFrameDto.HasAccess = sequenceViewFrame.HasAccess;
            salvoViewFrameDto.HasEditAccess = sequenceViewFrame.HasEditAccess;
            return salvoViewFrameDto;
        }

        /// <summary>
        /// Id and Version go in without .Value, so this constructor accepts them as they are. No
        /// IsNewDatabaseModel split happens at the root.
        /// </summary>
        internal static ViewRootDto ConvertToDto(RootViewFrame rootViewFrame)
        {
            ViewRootDto viewRootDto = new ViewRootDto(rootViewFrame.Id, rootViewFrame.Version, rootViewFrame.Name);
            int layoutIndex = 0;

            // The loop variable is typed ViewGroupLayoutItem, so the ViewGroupLayoutItem overload
            // is chosen at compile time rather than the general item dispatcher. Any other item
            // type in the root throws InvalidCastException.
            foreach (ViewGroupLayoutItem layoutItem in rootViewFrame.LayoutItems)
            {
                // Renumbers the items 0, 1, 2… in list order, overwriting LayoutIndex on the
                // domain items, just as the sequence conversion does.
                layoutItem.LayoutIndex = layoutIndex++;
                LayoutItemDto layoutItemDto = ConvertToDto(layoutItem);
                viewRootDto.LayoutItems.Add(layoutItemDto);
            }
            return viewRootDto;
        }

        /// <summary>
        /// The DTO is built from the name alone and every item is converted. The reverse conversion
        /// keeps only the first item, as InitialLayoutItem.
        /// </summary>
        internal static HotspotViewFrameDto ConvertToDto(HotspotViewFrame hotspot)
        {
            var hotspotViewFrameDto = new HotspotViewFrameDto(hotspot.Name);

            foreach (HotspotLayoutItem layoutItem in hotspot.LayoutItems)
            {
                HotspotLayoutItemDto layoutItemDto = ConvertToDto(layoutItem);
                hotspotViewFrameDto.LayoutItems.Add(layoutItemDto);
            }
            return hotspotViewFrameDto;
        }

        internal static MapViewFrameDto ConvertToDto(MapViewFrame mapViewFrame)
        {
            MapViewFrameDto mapViewFrameDto = null;
            // Map image conversion returns null when the frame has no image, so MapImage may be
            // null on the DTO.
            mapViewFrameDto = new MapViewFrameDto(mapViewFrame.Id, mapViewFrame.Version, mapViewFrame.Name);
            mapViewFrameDto.MapImage = ConvertToDto(mapViewFrame.MapImage);

            // Uses an index loop so each item's position can become its LayoutIndex, the same
            // renumbering as sequence and root frames.
            for (int index = 0; index < mapViewFrame.LayoutItems.Count; index++)
            {
                // The as-cast yields null for an element that is not a MapLayoutItem. The
                // assignment on the next line then throws NullReferenceException.
                var layoutItem = mapViewFrame.LayoutItems[index] as MapLayoutItem;
                layoutItem.LayoutIndex = index;
                MapLayoutItemDto layoutItemDto = ConvertToDto(layoutItem);
                mapViewFrameDto.LayoutItems.Add(layoutItemDto);
            }
            mapViewFrameDto.HasAccess = mapViewFrame.HasAccess;
            mapViewFrameDto.HasEditAccess = mapViewFrame.HasEditAccess;
            return mapViewFrameDto;
        }

        /// <summary>
        /// Null passes through as null, so map frames without an image convert cleanly in both
        /// directions.
        /// </summary>
        internal static MapImageDto ConvertToDto(MapImage mapImage)
        {
            if (mapImage == null)
            {
                return null;
            }
            MapImageDto mapImageDto = new MapImageDto(mapImage.Id, mapImage.Version);
            mapImageDto.FileName = mapImage.FileName;
            // The checksum is transferred through SetChecksum, and the reverse conversion reads it
            // back with GetChecksum.
            mapImageDto.SetChecksum(mapImage.Checksum);
            return mapImageDto;
        }

        internal static WebpageViewFrameDto ConvertToDto(WebpageViewFrame html)
        {
            string uriString = html.Uri;
            if (!uriString.Contains("://"))
            {
                uriString = "http://" + uriString;
            }
            // The reverse conversion copies Url back as it stands, so after a round trip the
            // domain object holds the prefixed address.
            var htmlDto = new WebpageViewFrameDto(html.Id, html.Version, html.Name, uriString);
            htmlDto.HasAccess = html.HasAccess;
            htmlDto.HasEditAccess= html.HasEditAccess;
            return htmlDto;
        }

        internal static AuxDeviceViewFrameDto ConvertToDto(AuxDeviceViewFrame auxDeviceViewFrame)
        {
            // The object initializer copies the access flags at construction, unlike the other
            // frame converters, which set them afterwards.
            AuxDeviceViewFrameDto auxDeviceViewFrameDto = new AuxDeviceViewFrameDto(auxDeviceViewFrame.Id, auxDeviceViewFrame.Version, auxDeviceViewFrame.Name)
            {
                HasAccess = auxDeviceViewFrame.HasAccess,
                HasEditAccess = auxDeviceViewFrame.HasEditAccess
            };
            // The null-conditional test covers both a missing device and a device without an Id.
            // In either case DeviceId stays at its default, which the reverse conversion reads as
            // "no device".
            if (auxDeviceViewFrame.Device?.Id != null)
            {
                auxDeviceViewFrameDto.DeviceId = auxDeviceViewFrame.Device.Id.Value;
                auxDeviceViewFrameDto.DeviceServerId = (Guid)auxDeviceViewFrame.Device.ServerId;
            }
            else
            {
                Log.Info("ConvertToDto - AuxDeviceViewFrame, device == null");
            }
            return auxDeviceViewFrameDto;
        }

        /// <summary>
        /// Follows the camera and grid pattern: a name-only DTO when IsNewDatabaseModel is true,
        /// otherwise Id and Version through .Value, then each group item is converted.
        /// </summary>
        internal static GroupViewFrameDto ConvertToDto(GroupViewFrame groupViewFrame)
        {
            GroupViewFrameDto groupViewFrameDto = null;

            if (groupViewFrame.IsNewDatabaseModel())
            {
                groupViewFrameDto = new GroupViewFrameDto(groupViewFrame.Name);
            }
            else
            {
                groupViewFrameDto = new GroupViewFrameDto(groupViewFrame.Id.Value,
                    groupViewFrame.Version.Value,
                    groupViewFrame.Name);
            }

            // The typed foreach casts each element to GroupLayoutItem, so only group items are
            // accepted here.
            foreach (GroupLayoutItem layoutItem in groupViewFrame.LayoutItems)
            {
                GroupLayoutItemDto layoutItemDto = ConvertToDto(layoutItem);
                groupViewFrameDto.LayoutItems.Add(layoutItemDto);
            }

            groupViewFrameDto.HasAccess = groupViewFrame.HasAccess;
            groupViewFrameDto.HasEditAccess = groupViewFrame.HasEditAccess;
            return groupViewFrameDto;
        }

        /// <summary>
        /// Rebuilds a camera frame from its DTO and then resolves the referenced camera into a
        /// CameraModel. The model comes from a cache lookup or, failing that, from a placeholder.
        /// </summary>
        internal static CameraViewFrame ConvertToDO(CameraViewFrameDto cameraViewFrameDto)
        {
            var cameraViewFrame = new CameraViewFrame(cameraViewFrameDto.Id, cameraViewFrameDto.Version,
                cameraViewFrameDto.ServerId)
            {
                Name = cameraViewFrameDto.Name,
                ViewIndex = cameraViewFrameDto.ViewIndex,
            };

            // A CameraId of zero means no camera was referenced. Camera is then left unset and the
            // case is only logged.
            if (cameraViewFrameDto.CameraId != 0)
            {
                CameraModel cameraModel;

                var cameraId = new CameraId(cameraViewFrameDto.CameraId, cameraViewFrameDto.CameraServerId);

                // The feature toggle selects between two resolution paths: a manual cache lookup
                // with a hand-built placeholder, or delegation to ICameraCacheService.
                if (!DevelopmentFeatures.NewClientStructure)
                {
                    // Connection state is read before the lookup because it decides how a missing
                    // camera is marked.
                    var isServerConnected = ServiceLocator.Get<IServerInformationService>().IsConnected(cameraId.ServerId);

                    var cacheService = ServiceLocator.Get<ICacheService>();
                    // TryGetCache may return no cache for the server. The null-conditional then
                    // leaves cameraModel null, and a placeholder is created.
                    var cache = cacheService.TryGetCache<ICameraCache>(cameraId.ServerId);
                    cameraModel = cache?.FindById(cameraId);
                    if (cameraModel == null)
                    {
                        // Placeholder for a camera not found in the cache. Its name is empty, and
                        // the connection state sets exactly one of the two flags. With the server
                        // connected, IsRemoved is true and IsCameraServerDisconnected is false.
                        // With it disconnected, the flags are reversed.
                        cameraModel = new CameraModel(cameraViewFrameDto.CameraId, null, cameraViewFrameDto.CameraServerId);
                        cameraModel.IsCameraServerDisconnected = !isServerConnected;
                        cameraModel.Name = string.Empty;
                        cameraModel.IsRemoved = isServerConnected;
                    }
                }
                else
                {
                    var cameraCacheService = ServiceLocator.Get<ICameraCacheService>();
                    // On this path the cache service does both the lookup and the placeholder
                    // creation.
                    cameraModel = cameraCacheService.FindOrCreatePlaceholder(cameraId);
                }

                cameraViewFrame.Camera = cameraModel;
            }
            else
            {
                Log.Info("ConvertToDO - CameraViewFrame, camera == null");
            }
            cameraViewFrame.HasAccess = cameraViewFrameDto.HasAccess;
            cameraViewFrame.HasEditAccess = cameraViewFrameDto.HasEditAccess;
            return cameraViewFrame;
        }

        /// <summary>
        /// TotalHeight and TotalWidth on the DTO map to Height and Width on the domain grid.
        /// </summary>
        internal static GridViewFrame ConvertToDO(GridViewFrameDto gridViewFrameDto)
        {
            var gridViewFrame = new GridViewFrame(gridViewFrameDto.Id, gridViewFrameDto.Version, gridViewFrameDto.ServerId);
            gridViewFrame.Name = gridViewFrameDto.Name;
            gridViewFrame.ViewIndex = gridViewFrameDto.ViewIndex;
            gridViewFrame.Height = gridViewFrameDto.TotalHeight;
            gridViewFrame.Width = gridViewFrameDto.TotalWidth;

            // The loop variable is typed GridLayoutItemDto, so the grid item overload is bound at
            // compile time. A non-grid element throws InvalidCastException.
            foreach (GridLayoutItemDto layoutItemDto in gridViewFrameDto.LayoutItems)
            {
                LayoutItem layoutItem = ConvertToDO(layoutItemDto);
                gridViewFrame.LayoutItems.Add(layoutItem);
            }

            gridViewFrame.HasAccess = gridViewFrameDto.HasAccess;
            gridViewFrame.HasEditAccess = gridViewFrameDto.HasEditAccess;
            return gridViewFrame;
        }

        /// <summary>
        /// Rebuilds a sequence frame from a salvo DTO. Unlike the opposite direction, items keep
        /// the LayoutIndex carried in the DTO instead of being renumbered.
        /// </summary>
        internal static SequenceViewFrame ConvertToDO(SalvoViewFrameDto salvoViewFrameDto)
        {
            var sequenceViewFrame = new SequenceViewFrame(salvoViewFrameDto.Id, salvoViewFrameDto.Version,
                salvoViewFrameDto.ServerId);

            sequenceViewFrame.Name = salvoViewFrameDto.Name;
            sequenceViewFrame.ViewIndex = salvoViewFrameDto.ViewIndex;

            foreach (SalvoLayoutItemDto salvoItemDto in salvoViewFrameDto.LayoutItems)
            {
                LayoutItem layoutItem = ConvertToDO(salvoItemDto);
                sequenceViewFrame.LayoutItems.Add(layoutItem);
            }

            sequenceViewFrame.HasAccess = salvoViewFrameDto.HasAccess;
            sequenceViewFrame.HasEditAccess = salvoViewFrameDto.HasEditAccess;
            return sequenceViewFrame;
        }

        /// <summary>
        /// The map image is converted through the null-tolerant image overload, then every map item
        /// is added in DTO order.
        /// </summary>
        internal static MapViewFrame ConvertToDO(MapViewFrameDto mapViewFrameDto)
        {
            var mapViewFrame = new MapViewFrame(mapViewFrameDto.Id, mapViewFrameDto.Version, mapViewFrameDto.ServerId);
            mapViewFrame.Name = mapViewFrameDto.Name;
            mapViewFrame.ViewIndex = mapViewFrameDto.ViewIndex;
            mapViewFrame.MapImage = ConvertToDO(mapViewFrameDto.MapImage);

            foreach (MapLayoutItemDto mapItemDto in mapViewFrameDto.LayoutItems)
            {
                LayoutItem mapItem = ConvertToDO(mapItemDto);
                mapViewFrame.LayoutItems.Add(mapItem);
            }
            mapViewFrame.HasAccess = mapViewFrameDto.HasAccess;
            mapViewFrame.HasEditAccess = mapViewFrameDto.HasEditAccess;
            return mapViewFrame;
        }
        /// <summary>
        /// Mirrors the grid conversion: frame fields first, then each group item in DTO order, then
        /// the access flags.
        /// </summary>
        internal static GroupViewFrame ConvertToDO(GroupViewFrameDto groupViewFrameDto)
        {
            var groupViewFrame = new GroupViewFrame(groupViewFrameDto.Id, groupViewFrameDto.Version, groupViewFrameDto.ServerId);
            groupViewFrame.Name = groupViewFrameDto.Name;
            groupViewFrame.ViewIndex = groupViewFrameDto.ViewIndex;

            foreach (GroupLayoutItemDto groupItemDto in groupViewFrameDto.LayoutItems)
            {
                LayoutItem groupItem = ConvertToDO(groupItemDto);
                groupViewFrame.LayoutItems.Add(groupItem);
            }

            groupViewFrame.HasAccess = groupViewFrameDto.HasAccess;
            groupViewFrame.HasEditAccess = groupViewFrameDto.HasEditAccess;
            return groupViewFrame;
        }

        /// <summary>
        /// A null DTO maps to a null image, so a map frame without an image stays without one.
        /// </summary>
        internal static MapImage ConvertToDO(MapImageDto mapImageDto)
        {
            if (mapImageDto == null)
            {
                return null;
            }

            // The server id comes from the DTO, which the opposite direction does not send.
            MapImage mapImage = new MapImage(mapImageDto.Id, mapImageDto.Version, mapImageDto.ServerId);
            mapImage.FileName = mapImageDto.FileName;
            mapImage.Checksum = mapImageDto.GetChecksum();
            return mapImage;
        }

        /// <summary>
        /// The loop variable is the base LayoutItemDto, so every item goes through the general item
        /// dispatcher. Any supported item type is accepted, and a null item throws
        /// ArgumentException.
        /// </summary>
        internal static RootViewFrame ConvertToDO(ViewRootDto viewRootDto)
        {
            var rootViewFrame = new RootViewFrame(viewRootDto.Id, viewRootDto.Version, viewRootDto.ServerId);
            rootViewFrame.Name = viewRootDto.Name;

            foreach (LayoutItemDto layoutItemDto in viewRootDto.LayoutItems)
            {
                LayoutItem layoutItem = ConvertToDO(layoutItemDto);
                rootViewFrame.LayoutItems.Add(layoutItem);
            }
            return rootViewFrame;
        }

        /// <summary>
        /// A hotspot frame holds a single item. Only the first DTO item is converted and kept as
        /// InitialLayoutItem; any further items are ignored.
        /// </summary>
        internal static HotspotViewFrame ConvertToDO(HotspotViewFrameDto hotspotViewFrameDto)
        {
            var hotspot = new HotspotViewFrame(hotspotViewFrameDto.Id, hotspotViewFrameDto.Version, hotspotViewFrameDto.ServerId);
            hotspot.Name = hotspotViewFrameDto.Name;
            hotspot.ViewIndex = hotspotViewFrameDto.ViewIndex;

            // An empty item list leaves the hotspot with no initial item instead of indexing into
            // an empty list.
            if (hotspotViewFrameDto.LayoutItems.Count == 0)
            {
                hotspot.InitialLayoutItem = null;
            }
            else
            {
                // The cast requires the first item to convert into a HotspotLayoutItem. Any other
                // item type throws InvalidCastException.
                hotspot.InitialLayoutItem = (HotspotLayoutItem)ConvertToDO(hotspotViewFrameDto.LayoutItems[0]);
            }
            return hotspot;
        }

        internal static WebpageViewFrame ConvertToDO(WebpageViewFrameDto htmlDto)
        { 
            var htmlLiveCamera = new WebpageViewFrame(htmlDto.Id, htmlDto.Version, htmlDto.ServerId);
            htmlLiveCamera.Name = htmlDto.Name;
            htmlLiveCamera.ViewIndex = htmlDto.ViewIndex;
            htmlLiveCamera.Uri = htmlDto.Url;

            htmlLiveCamera.HasAccess = htmlDto.HasAccess;
            htmlLiveCamera.HasEditAccess = htmlDto.HasEditAccess;

            return htmlLiveCamera;
        }

        /// <summary>
        /// Same shape as the camera conversion, but there is no feature toggle or connection check:
        /// a device missing from the cache is always replaced by a placeholder.
        /// </summary>
        internal static AuxDeviceViewFrame ConvertToDO(AuxDeviceViewFrameDto deviceDto)
        {
            var AuxDeviceViewFrame = new AuxDeviceViewFrame(deviceDto.Id, deviceDto.Version, deviceDto.ServerId)
            {
                Name = deviceDto.Name,
                ViewIndex = deviceDto.ViewIndex,
                HasAccess = deviceDto.HasAccess,
                HasEditAccess = deviceDto.HasEditAccess,
            };

            // A DeviceId of zero means no device was referenced. Device is then left unset and the
            // case is logged.
            if (deviceDto.DeviceId != 0)
            {
                DeviceModel deviceModel = null;
                var deviceId = new DeviceId(deviceDto.DeviceId, deviceDto.DeviceServerId);

                var deviceCacheService = ServiceLocator.Get<IDeviceCacheService>();
                deviceModel = deviceCacheService.FindById(deviceId);
                if (deviceModel == null)
                {
                    // The placeholder gets a single empty name, so code reading Names finds one
                    // entry instead of an empty array.
                    deviceModel = new DeviceModel(deviceDto.DeviceId, null, deviceDto.DeviceServerId)
                    {
                        Names = new[] { string.Empty },
                    };
                }
                AuxDeviceViewFrame.Device = deviceModel;
            }
            else
            {
                Log.Info("ConvertToDO - AuxDeviceViewFrame, device == null");
            }
            return AuxDeviceViewFrame;
        }

        /// <summary>
        /// Item dispatcher used when only the base DTO type is known. It checks the concrete types
        /// in a fixed order. Null throws ArgumentException, and an unmatched type throws
        /// InvalidOperationException with the type name.
        /// </summary>
        internal static LayoutItem ConvertToDO(LayoutItemDto layoutItemDto)
        {
            if (layoutItemDto == null)
            {
                throw new ArgumentException("parameter layoutItemDto cannot be null", nameof(layoutItemDto));
            }
            LayoutItem layoutItem = null;
            if (layoutItemDto is GridLayoutItemDto)
            {
                layoutItem = ConvertToDO(layoutItemDto as GridLayoutItemDto);
            }
            else if (layoutItemDto is SalvoLayoutItemDto)
            {
                layoutItem = ConvertToDO(layoutItemDto as SalvoLayoutItemDto);
            }
            else if (layoutItemDto is ViewGroupLayoutItemDto)
            {
                layoutItem = ConvertToDO(layoutItemDto as ViewGroupLayoutItemDto);
            }
            else if (layoutItemDto is HotspotLayoutItemDto)
            {
                layoutItem = ConvertToDO(layoutItemDto as HotspotLayoutItemDto);
            }
            else if (layoutItemDto is MapLayoutItemDto)
            {
                layoutItem = ConvertToDO(layoutItemDto as MapLayoutItemDto);
            }
            else if (layoutItemDto is GroupLayoutItemDto)
            {
                layoutItem = ConvertToDO(layoutItemDto as GroupLayoutItemDto);
            }
            else
            {
                throw new InvalidOperationException("Could not convert type " + layoutItemDto.GetType().ToString());
            }
            return layoutItem;
        }

        /// <summary>
        /// Copies the stored identity, ownership, parent and view frame references, and the grid
        /// placement (column, row, width, height). The view frame is carried only as ViewFrameId;
        /// no frame object is created here.
        /// </summary>
        internal static GridLayoutItem ConvertToDO(GridLayoutItemDto gridLayoutItemDto)
        {
            var gridLayoutItem = new GridLayoutItem(gridLayoutItemDto.Id, gridLayoutItemDto.Version,
                gridLayoutItemDto.ServerId, gridLayoutItemDto.ViewIsOwned);
            gridLayoutItem.ParentId = gridLayoutItemDto.ParentId;
            gridLayoutItem.ViewFrameId = gridLayoutItemDto.ViewFrameId;
            gridLayoutItem.LayoutIndex = gridLayoutItemDto.LayoutIndex;
            gridLayoutItem.ForcedQuality = gridLayoutItemDto.ForcedQuality;
            gridLayoutItem.Column = gridLayoutItemDto.Column;
            gridLayoutItem.Row = gridLayoutItemDto.Row;
            gridLayoutItem.Width = gridLayoutItemDto.Width;
            gridLayoutItem.Height = gridLayoutItemDto.Height;
            return gridLayoutItem;
        }

        /// <summary>
        /// The preset is rebuilt from its separate name and token fields, which the opposite
        /// direction reads back as PresetName and PresetToken.
        /// </summary>
        internal static SalvoLayoutItem ConvertToDO(SalvoLayoutItemDto salvoItemDto)
        {
            var salvoLayoutItem = new SalvoLayoutItem(salvoItemDto.Id, salvoItemDto.Version, salvoItemDto.ServerId,
                salvoItemDto.ViewIsOwned);
            salvoLayoutItem.ParentId = salvoItemDto.ParentId;
            salvoLayoutItem.ViewFrameId = salvoItemDto.ViewFrameId;
            salvoLayoutItem.DwellTime = salvoItemDto.DwellTime;
            salvoLayoutItem.Preset = new Preset(salvoItemDto.PresetName, salvoItemDto.PresetToken);
            salvoLayoutItem.LayoutIndex = salvoItemDto.LayoutIndex;
            salvoLayoutItem.ForcedQuality = salvoItemDto.ForcedQuality;
            return salvoLayoutItem;
        }

        /// <summary>
        /// LayoutIndex is not copied here, and ViewIsOwned is set twice: once by the constructor
        /// and again by the property.
        /// </summary>
        internal static HotspotLayoutItem ConvertToDO(HotspotLayoutItemDto hotspotLayoutItemDto)
        {
            var hotspotLayoutItem = new HotspotLayoutItem(hotspotLayoutItemDto.Id, hotspotLayoutItemDto.Version,
                hotspotLayoutItemDto.ServerId, hotspotLayoutItemDto.ViewIsOwned);
            hotspotLayoutItem.ParentId = hotspotLayoutItemDto.ParentId;
            hotspotLayoutItem.ViewFrameId = hotspotLayoutItemDto.ViewFrameId;
            hotspotLayoutItem.ViewIsOwned = hotspotLayoutItemDto.ViewIsOwned;
            hotspotLayoutItem.ForcedQuality = hotspotLayoutItemDto.ForcedQuality;
            return hotspotLayoutItem;
        }

        /// <summary>
        /// Copies the PosX and PosY map position along with the fields shared by all item
        /// converters.
        /// </summary>
        internal static MapLayoutItem ConvertToDO(MapLayoutItemDto mapItemDto)
        {
            var mapLayoutItem = new MapLayoutItem(mapItemDto.Id, mapItemDto.Version, mapItemDto.ServerId,
                mapItemDto.ViewIsOwned);
            mapLayoutItem.ParentId = mapItemDto.ParentId;
            mapLayoutItem.ViewFrameId = mapItemDto.ViewFrameId;
            mapLayoutItem.PosX = mapItemDto.PosX;
            mapLayoutItem.PosY = mapItemDto.PosY;
            mapLayoutItem.LayoutIndex = mapItemDto.LayoutIndex;
            mapLayoutItem.ForcedQuality = mapItemDto.ForcedQuality;
            return mapLayoutItem;
        }

        /// <summary>
        /// Carries only the fields shared by every item type; group items have no placement data of
        /// their own.
        /// </summary>
        internal static GroupLayoutItem ConvertToDO(GroupLayoutItemDto groupItemDto)
        {
            var groupItem = new GroupLayoutItem(groupItemDto.Id, groupItemDto.Version, groupItemDto.ServerId,
                groupItemDto.ViewIsOwned);
            groupItem.ParentId = groupItemDto.ParentId;
            groupItem.ViewFrameId = groupItemDto.ViewFrameId;
            groupItem.LayoutIndex = groupItemDto.LayoutIndex;
            groupItem.ForcedQuality = groupItemDto.ForcedQuality;
            return groupItem;
        }

        /// <summary>
        /// To-DTO item dispatcher. The private MapLayoutItem overload is reachable from here
        /// because the call stays inside the class. Null throws ArgumentException, and an unmatched
        /// type throws InvalidOperationException.
        /// </summary>
        internal static LayoutItemDto ConvertToDto(LayoutItem layoutItem)
        {
            if (layoutItem == null)
            {
                throw new ArgumentException("parameter layoutItem cannot be null", nameof(layoutItem));
            }
            LayoutItemDto layoutItemDto = null;

            if (layoutItem is GridLayoutItem)
            {
                layoutItemDto = ConvertToDto(layoutItem as GridLayoutItem);
            }
            else if (layoutItem is SalvoLayoutItem)
            {
                layoutItemDto = ConvertToDto(layoutItem as SalvoLayoutItem);
            }
            else if (layoutItem is ViewGroupLayoutItem)
            {
                layoutItemDto = ConvertToDto(layoutItem as ViewGroupLayoutItem);
            }
            else if (layoutItem is HotspotLayoutItem)
            {
                layoutItemDto = ConvertToDto(layoutItem as HotspotLayoutItem);
            }
            else if (layoutItem is MapLayoutItem)
            {
                layoutItemDto = ConvertToDto(layoutItem as MapLayoutItem);
            }
            else if (layoutItem is GroupLayoutItem)
            {
                layoutItemDto = ConvertToDto(layoutItem as GroupLayoutItem);
            }
            else
            {
                throw new InvalidOperationException("Could not convert type " + layoutItem.GetType().ToString());
            }

            return layoutItemDto;
        }

        /// <summary>
        /// Picks one of six constructor calls from two facts: whether the item is new and what its
        /// ViewFrame is. A missing frame sends no frame reference. A new frame is converted
        /// recursively through the frame dispatcher and embedded whole. An existing frame is
        /// referred to by Id.
        /// </summary>
        internal static GridLayoutItemDto ConvertToDto(GridLayoutItem gridLayoutItem)
        {
            GridLayoutItemDto gridLayoutItemDto = null;

            if (gridLayoutItem.IsNewDatabaseModel())
            {
                // Case for a new item without a frame: only the grid placement and LayoutIndex are
                // passed.
                if (gridLayoutItem.ViewFrame == null)
                {
                    gridLayoutItemDto = new GridLayoutItemDto(gridLayoutItem.Column, gridLayoutItem.Row, gridLayoutItem.Width, gridLayoutItem.Height, gridLayoutItem.LayoutIndex);
                }
                else if (gridLayoutItem.ViewFrame.IsNewDatabaseModel())
                {
                    // An embedded frame DTO may itself contain items with embedded frames. The
                    // recursion ends at frames for which IsNewDatabaseModel is false, or that hold
                    // no items.
                    gridLayoutItemDto = new GridLayoutItemDto(ConvertToDto(gridLayoutItem.ViewFrame), gridLayoutItem.Column, gridLayoutItem.Row, gridLayoutItem.Width, gridLayoutItem.Height, gridLayoutItem.LayoutIndex, gridLayoutItem.ForcedQuality);
                }
                else
                {
                    gridLayoutItemDto = new GridLayoutItemDto(gridLayoutItem.ViewFrame.Id.Value, gridLayoutItem.Column, gridLayoutItem.Row, gridLayoutItem.Width, gridLayoutItem.Height, gridLayoutItem.LayoutIndex, gridLayoutItem.ForcedQuality);
                }
            }
            else
            {
                if (gridLayoutItem.ViewFrame == null)
                {
                    // Existing item without a frame: the item's own Id and Version are passed,
                    // with null for the frame reference and a fixed -1.
                    gridLayoutItemDto = new GridLayoutItemDto(gridLayoutItem.Id.Value, gridLayoutItem.Version.Value, null, -1, gridLayoutItem.ViewIsOwned, gridLayoutItem.Column, gridLayoutItem.Row, gridLayoutItem.Width, gridLayoutItem.Height, gridLayoutItem.LayoutIndex, gridLayoutItem.ForcedQuality);
                }
                else if (gridLayoutItem.ViewFrame.IsNewDatabaseModel())
                {
                    // Same call as the matching new-item branch. When the frame is embedded, the
                    // item's own Id and Version are not passed.
                    gridLayoutItemDto = new GridLayoutItemDto(ConvertToDto(gridLayoutItem.ViewFrame), gridLayoutItem.Column, gridLayoutItem.Row, gridLayoutItem.Width, gridLayoutItem.Height, gridLayoutItem.LayoutIndex, gridLayoutItem.ForcedQuality);
                }
                else
                {
                    // Existing item and existing frame: the item's Id and Version plus the frame's
                    // Id, with the fixed -1 again.
                    gridLayoutItemDto = new GridLayoutItemDto(gridLayoutItem.Id.Value, gridLayoutItem.Version.Value, gridLayoutItem.ViewFrame.Id.Value, -1, gridLayoutItem.ViewIsOwned, gridLayoutItem.Column, gridLayoutItem.Row, gridLayoutItem.Width, gridLayoutItem.Height, gridLayoutItem.LayoutIndex, gridLayoutItem.ForcedQuality);
                }
            }

            return gridLayoutItemDto;
        }

        /// <summary>
        /// Same six-way selection as the grid item, with DwellTime, LayoutIndex and the preset name
        /// and token as the payload.
        /// </summary>
        internal static SalvoLayoutItemDto ConvertToDto(SalvoLayoutItem salvoItem)
        {
            SalvoLayoutItemDto salvoItemDto = null;

            if (salvoItem.IsNewDatabaseModel())
            {
                if (salvoItem.ViewFrame == null)
                {
                    // New item without a frame: the constructor takes dwell time, index and preset
                    // fields only.
                    salvoItemDto = new SalvoLayoutItemDto(salvoItem.DwellTime, salvoItem.LayoutIndex, salvoItem.PresetName, salvoItem.PresetToken);
                }
                else if (salvoItem.ViewFrame.IsNewDatabaseModel())
                {
                    salvoItemDto = new SalvoLayoutItemDto(ConvertToDto(salvoItem.ViewFrame), salvoItem.DwellTime, salvoItem.LayoutIndex, salvoItem.PresetName, salvoItem.PresetToken, salvoItem.ForcedQuality);
                }
                else
                {
                    salvoItemDto = new SalvoLayoutItemDto(salvoItem.ViewFrame.Id.Value, salvoItem.DwellTime, salvoItem.LayoutIndex, salvoItem.PresetName, salvoItem.PresetToken, salvoItem.ForcedQuality);
                }
            }
            else
            {
                if (salvoItem.ViewFrame == null)
                {
                    // Existing item without a frame: its Id and Version are sent with a null frame
                    // reference and the fixed -1.
                    salvoItemDto = new SalvoLayoutItemDto(salvoItem.Id.Value, salvoItem.Version.Value, null, -1, salvoItem.ViewIsOwned, salvoItem.DwellTime, salvoItem.LayoutIndex, salvoItem.PresetName, salvoItem.PresetToken, salvoItem.ForcedQuality);
                }
                else if (salvoItem.ViewFrame.IsNewDatabaseModel())
                {
                    salvoItemDto = new SalvoLayoutItemDto(ConvertToDto(salvoItem.ViewFrame), salvoItem.DwellTime, salvoItem.LayoutIndex, salvoItem.PresetName, salvoItem.PresetToken, salvoItem.ForcedQuality);
                }
                else
                {
                    salvoItemDto = new SalvoLayoutItemDto(salvoItem.Id.Value, salvoItem.Version.Value, salvoItem.ViewFrame.Id.Value, -1, salvoItem.ViewIsOwned, salvoItem.DwellTime, salvoItem.LayoutIndex, salvoItem.PresetName, salvoItem.PresetToken, salvoItem.ForcedQuality);
                }
            }
            return salvoItemDto;
        }

        /// <summary>
        /// Same six-way selection again. A hotspot item has no LayoutIndex, so the payload is only
        /// ForcedQuality.
        /// </summary>
        internal static HotspotLayoutItemDto ConvertToDto(HotspotLayoutItem layoutItem)
        {
            HotspotLayoutItemDto layoutItemDto = null;

            if (layoutItem.IsNewDatabaseModel())
            {
                if (layoutItem.ViewFrame == null)
                {
                    // New item without a frame uses the parameterless constructor and carries no
                    // data from the item.
                    layoutItemDto = new HotspotLayoutItemDto();
                }
                else if (layoutItem.ViewFrame.IsNewDatabaseModel())
                {
                    layoutItemDto = new HotspotLayoutItemDto(ConvertToDto(layoutItem.ViewFrame), layoutItem.ForcedQuality);
                }
                else
                {
                    layoutItemDto = new HotspotLayoutItemDto(layoutItem.ViewFrame.Id.Value, layoutItem.ForcedQuality);
                }
            }
            else
            {
                if (layoutItem.ViewFrame == null)
                {
                    // Existing item without a frame keeps its Id, Version and ownership so the
                    // stored item can be matched.
                    layoutItemDto = new HotspotLayoutItemDto(layoutItem.Id.Value, layoutItem.Version.Value, null, -1, layoutItem.ViewIsOwned, layoutItem.ForcedQuality);
                }
                else if (layoutItem.ViewFrame.IsNewDatabaseModel())
                {
                    layoutItemDto = new HotspotLayoutItemDto(ConvertToDto(layoutItem.ViewFrame), layoutItem.ForcedQuality);
                }
                else
                {
                    layoutItemDto = new HotspotLayoutItemDto(layoutItem.Id.Value, layoutItem.Version.Value, layoutItem.ViewFrame.Id.Value, -1, layoutItem.ViewIsOwned, layoutItem.ForcedQuality);
                }
            }
            return layoutItemDto;
        }

        /// <summary>
        /// A new view group item always embeds its frame by recursing through the frame dispatcher,
        /// so ViewFrame must be set. An existing item instead sends numeric ids for its frame and
        /// parent.
        /// </summary>
        internal static ViewGroupLayoutItemDto ConvertToDto(ViewGroupLayoutItem layoutItem)
        {
            ViewGroupLayoutItemDto layoutItemDto = null;

            if (layoutItem.IsNewDatabaseModel())
            {
                layoutItemDto = new ViewGroupLayoutItemDto(ConvertToDto(layoutItem.ViewFrame), layoutItem.LayoutIndex, layoutItem.ForcedQuality);
            }
            else
            {
                // Both ids default to -1 when the frame or parent is missing or has no Id. For
                // example, an item whose parent has no Id yet is sent with parentId -1.
                int viewFrameId = -1;
                if (layoutItem.ViewFrame != null)
                {
                    if (layoutItem.ViewFrame.Id.HasValue)
                    {
                        viewFrameId = layoutItem.ViewFrame.Id.Value;
                    }
                }
                int parentId = -1;
                if (layoutItem.Parent != null)
                {
                    if (layoutItem.Parent.Id.HasValue)
                    {
                        parentId = layoutItem.Parent.Id.Value;
                    }
                }
                layoutItemDto = new ViewGroupLayoutItemDto(layoutItem.Id.Value, layoutItem.Version.Value, viewFrameId, parentId, layoutItem.ViewIsOwned, layoutItem.LayoutIndex, layoutItem.ForcedQuality);
            }
            return layoutItemDto;
        }

        /// <summary>
        /// Carries the frame and parent only as ViewFrameId and ParentId; objects are not looked up
        /// or linked here.
        /// </summary>
        internal static ViewGroupLayoutItem ConvertToDO(ViewGroupLayoutItemDto viewGroupLayoutItemDto)
        {
            var viewGroupLayoutItem = new ViewGroupLayoutItem(viewGroupLayoutItemDto.Id, viewGroupLayoutItemDto.Version,
                viewGroupLayoutItemDto.ServerId, viewGroupLayoutItemDto.ViewIsOwned);
            viewGroupLayoutItem.ViewFrameId = viewGroupLayoutItemDto.ViewFrameId;
            viewGroupLayoutItem.ParentId = viewGroupLayoutItemDto.ParentId;
            viewGroupLayoutItem.LayoutIndex = viewGroupLayoutItemDto.LayoutIndex;
            viewGroupLayoutItem.ForcedQuality = viewGroupLayoutItemDto.ForcedQuality;
            return viewGroupLayoutItem;
        }

        /// <summary>
        /// Same six-way selection as the other items, followed by a ParentId set on whichever DTO
        /// was built.
        /// </summary>
        internal static GroupLayoutItemDto ConvertToDto(GroupLayoutItem groupItem)
        {
            GroupLayoutItemDto groupItemDto;

            if (groupItem.IsNewDatabaseModel())
            {
                if (groupItem.ViewFrame == null)
                {
                    groupItemDto = new GroupLayoutItemDto(groupItem.LayoutIndex);
                }
                else if (groupItem.ViewFrame.IsNewDatabaseModel())
                {
                    groupItemDto = new GroupLayoutItemDto(ConvertToDto(groupItem.ViewFrame), groupItem.LayoutIndex, groupItem.ForcedQuality);
                }
                else
                {
                    groupItemDto = new GroupLayoutItemDto(groupItem.ViewFrame.Id.Value, groupItem.LayoutIndex, groupItem.ForcedQuality);
                }
            }
            else
            {
                if (groupItem.ViewFrame == null)
                {
                    groupItemDto = new GroupLayoutItemDto(groupItem.Id.Value, groupItem.Version.Value, null, -1, groupItem.ViewIsOwned, groupItem.LayoutIndex, groupItem.ForcedQuality);
                }
                else if (groupItem.ViewFrame.IsNewDatabaseModel())
                {
                    groupItemDto = new GroupLayoutItemDto(ConvertToDto(groupItem.ViewFrame), groupItem.LayoutIndex, groupItem.ForcedQuality);
                }
                else
                {
                    groupItemDto = new GroupLayoutItemDto(groupItem.Id.Value, groupItem.Version.Value, groupItem.ViewFrame.Id.Value, -1, groupItem.ViewIsOwned, groupItem.LayoutIndex, groupItem.ForcedQuality);
                }
            }

            // Runs after every branch, so any item whose parent has an Id sends it as ParentId,
            // even when the branch's constructor took no parent.
            if (groupItem.Parent?.Id != null)
            {
                groupItemDto.ParentId = groupItem.Parent.Id.Value;
            }
            return groupItemDto;
        }

        /// <summary>
        /// Converts a flat collection of frame DTOs through the frame dispatcher into a
        /// ViewFrameList keyed by frame Id.
        /// </summary>
        internal static ViewFrameList ConvertToDO(ICollection<ViewFrameDto> viewFrames)
        {
            var viewFramesModel = new ViewFrameList();
            foreach (ViewFrameDto viewFrameDto in viewFrames)
            {
                ViewFrame viewFrame = ConvertToDO(viewFrameDto);
                // Each converted frame must have an Id, because .Value throws
                // InvalidOperationException when it is null.
                viewFramesModel.Add(viewFrame.Id.Value, viewFrame);
            }
            return viewFramesModel;
        }

        /// <summary>
        /// Private, so callers reach it only through the item dispatcher or the map frame
        /// conversion. It uses the same six-way selection as the other items, with the PosX and
        /// PosY position as the payload.
        /// </summary>
        private static MapLayoutItemDto ConvertToDto(MapLayoutItem mapItem)
        {
            MapLayoutItemDto mapItemDto = null;

            if (mapItem.IsNewDatabaseModel())
            {
                if (mapItem.ViewFrame == null)
                {
                    // New item without a frame: only its position and LayoutIndex are passed.
                    mapItemDto = new MapLayoutItemDto(mapItem.PosX, mapItem.PosY, mapItem.LayoutIndex);
                }
                else if (mapItem.ViewFrame.IsNewDatabaseModel())
                {
                    mapItemDto = new MapLayoutItemDto(ConvertToDto(mapItem.ViewFrame), mapItem.PosX, mapItem.PosY, mapItem.LayoutIndex, mapItem.ForcedQuality);
                }
                else
                {
                    mapItemDto = new MapLayoutItemDto(mapItem.ViewFrame.Id.Value, mapItem.PosX, mapItem.PosY, mapItem.LayoutIndex, mapItem.ForcedQuality);
                }
            }
            else
            {
                if (mapItem.ViewFrame == null)
                {
                    // Existing item without a frame sends its Id, Version and ownership with a
                    // null frame reference and the fixed -1.
                    mapItemDto = new MapLayoutItemDto(mapItem.Id.Value, mapItem.Version.Value, null, -1, mapItem.ViewIsOwned, mapItem.PosX, mapItem.PosY, mapItem.LayoutIndex, mapItem.ForcedQuality);
                }
                else if (mapItem.ViewFrame.IsNewDatabaseModel())
                {
                    mapItemDto = new MapLayoutItemDto(ConvertToDto(mapItem.ViewFrame), mapItem.PosX, mapItem.PosY, mapItem.LayoutIndex, mapItem.ForcedQuality);
                }
                else
                {
                    mapItemDto = new MapLayoutItemDto(mapItem.Id.Value, mapItem.Version.Value, mapItem.ViewFrame.Id.Value, -1, mapItem.ViewIsOwned, mapItem.PosX, mapItem.PosY, mapItem.LayoutIndex, mapItem.ForcedQuality);
                }
            }
            return mapItemDto;
        }
    }
}
