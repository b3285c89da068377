/*
 * Converts view frames, the layout items inside them, and their map image, label and icon
 * parameters between client-side models and transfer objects, in both directions. The two
 * top-level dispatchers, one per direction, test the runtime type and hand off to a per-type
 * overload. Frame conversions loop over their layout items through the matching item overload.
 * Going to DTOs, an item whose frame is new is converted by recursing back into the frame
 * dispatcher and embedding the result. Going back to models, camera and aux-device frames look up
 * their referenced model through cache services from ServiceLocator. Several DTO conversions also
 * rewrite LayoutIndex on the source items they walk.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Client.Common;
using Client.Common.Cache.Cameras;
using Client.Common.Cache.Devices;
using Client.Configuration.Cameras.ViewSettings;
using Client.Management.Common.Devices;
using Client.Views.Map;
using Telvonex.Core.Contracts;
using WindowsClientApi.Video.LiveViewLayout;

namespace Client.Views.Data
{
    /// <summary>
    /// Every method is a stateless static mapping, so conversions can be called in any order. The
    /// only side effects are LayoutIndex renumbering on source items, cache lookups and log lines.
    /// </summary>
    internal static class DtoDOConverter
    {
        #region ViewFrames

        #region ViewFrameDto <-> ViewFrame
        /// <summary>
        /// Picks the concrete converter by trying each DTO subtype with an as-cast, in a fixed
        /// order. The first cast that succeeds decides, so a DTO type that derived from another
        /// listed type would be caught by whichever check comes first. Types not listed end at the
        /// InvalidOperationException.
        /// </summary>
        internal static ViewFrame ConvertToItem(ViewFrameDto viewFrameDto)
        {
            // One typed local per supported DTO kind. Each is assigned inside its own
            // if-condition, and only the one whose cast succeeds is used.
            CameraViewFrameDto cameraViewFrameDto;
            GridViewFrameDto gridViewFrameDto;
            SalvoViewFrameDto salvoViewFrameDto;
            ViewRootDto viewRootDto;
            HotspotViewFrameDto hotspotViewFrameDto;
            MapViewFrameDto mapViewFrameDto;
            WebpageViewFrameDto htmlViewFrameDto;
            GroupViewFrameDto groupViewFrameDto;
            AuxDeviceViewFrameDto auxDeviceViewFrameDto;
            LabelViewFrameDto labelViewFrameDto;

            if ((cameraViewFrameDto = viewFrameDto as CameraViewFrameDto) != null)
            {
                return ConvertToItem(cameraViewFrameDto);
            }
            if ((gridViewFrameDto = viewFrameDto as GridViewFrameDto) != null)
            {
                return ConvertToItem(gridViewFrameDto);
            }
            if ((salvoViewFrameDto = viewFrameDto as SalvoViewFrameDto) != null)
            {
                return ConvertToItem(salvoViewFrameDto);
            }
            // Root DTOs come back as RootViewFrame through the same dispatcher, so callers need no
            // separate path for the top of a view tree.
            if ((viewRootDto = viewFrameDto as ViewRootDto) != null)
            {
                return ConvertToItem(viewRootDto);

            }
            if ((hotspotViewFrameDto = viewFrameDto as HotspotViewFrameDto) != null)
            {
                return ConvertToItem(hotspotViewFrameDto);
            }
            if ((mapViewFrameDto = viewFrameDto as MapViewFrameDto) != null)
            {
                return ConvertToItem(mapViewFrameDto);
            }
            if ((htmlViewFrameDto = viewFrameDto as WebpageViewFrameDto) != null)
            {
                return ConvertToItem(htmlViewFrameDto);
            }
            if ((groupViewFrameDto = viewFrameDto as GroupViewFrameDto) != null)
            {
                return ConvertToItem(groupViewFrameDto);
            }
            if ((auxDeviceViewFrameDto = viewFrameDto as AuxDeviceViewFrameDto) != null)
            {
                return ConvertToItem(auxDeviceViewFrameDto);
            }
            // Labels go through ConvertToDO rather than a ConvertToItem overload. Its result is
            // returned as a ViewFrame like all the others.
            if ((labelViewFrameDto = viewFrameDto as LabelViewFrameDto) != null)
            {
                return ConvertToDO(labelViewFrameDto);
            }

            // Reached only when none of the ten casts matched. The message names the runtime type
            // that could not be handled.
            throw new System.InvalidOperationException("Could not convert type " + viewFrameDto.GetType());
        }

        /// <summary>
        /// The model-to-DTO dispatcher. Unlike the opposite direction, it computes all ten casts
        /// before testing any of them, then returns the first non-null one in the order below. The
        /// root frame is tested second here, while its DTO is tested fourth in the other
        /// dispatcher. The overloads it calls are also used recursively by the layout-item
        /// converters to embed new frames.
        /// </summary>
        internal static ViewFrameDto ConvertToDto(ViewFrame viewFrame)
        {
            var cameraViewFrame = viewFrame as CameraViewFrame;
            var viewRoot = viewFrame as RootViewFrame;
            var gridViewFrame = viewFrame as GridViewFrame;
            var sequenceViewFrame = viewFrame as SequenceViewFrame;
            var hotspotViewFrame = viewFrame as HotspotViewFrame;
            var mapViewFrame = viewFrame as MapViewFrame;
            var htmlViewFrame = viewFrame as WebpageViewFrame;
            var groupViewFrame = viewFrame as GroupViewFrame;
            var auxDeviceViewFrame = viewFrame as AuxDeviceViewFrame;
            var labelViewFrame = viewFrame as LabelViewFrame;

            if (cameraViewFrame != null)
            {
                return ConvertToDto(cameraViewFrame);
            }
            if (viewRoot != null)
            {
                return ConvertToDto(viewRoot);
            }
            if (gridViewFrame != null)
            {
                return ConvertToDto(gridViewFrame);
            }
            if (sequenceViewFrame != null)
            {
                return ConvertToDto(sequenceViewFrame);
            }
            if (hotspotViewFrame != null)
            {
                return ConvertToDto(hotspotViewFrame);
            }
            if (mapViewFrame != null)
            {
                return ConvertToDto(mapViewFrame);
            }
            if (htmlViewFrame != null)
            {
                return ConvertToDto(htmlViewFrame);
            }
            if (groupViewFrame != null)
            {
                return ConvertToDto(groupViewFrame);
            }
            if (auxDeviceViewFrame != null)
            {
                return ConvertToDto(auxDeviceViewFrame);
            }
            if (labelViewFrame != null)
            {
                return ConvertToDto(labelViewFrame);
            }

            // Any ViewFrame subclass without a branch above ends here with its runtime type in the
            // message.
            throw new System.InvalidOperationException("Could not convert type " + viewFrame.GetType());
        }
        #endregion

        #region CameraViewFrameDto <-> CameraViewFrame
        /// <summary>
        /// Builds the camera frame DTO. The name-only constructor is used for a frame that
        /// IsNewDatabaseModel reports as new. Otherwise the frame's Id and Version are read with
        /// .Value, so both must hold values on that path.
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
                cameraViewFrameDto = new CameraViewFrameDto(
                cameraViewFrame.Id.Value, cameraViewFrame.Version.Value, cameraViewFrame.Name);
            }
            // Access flags are copied after construction on both paths, so new and stored frames
            // carry the same permissions.
            cameraViewFrameDto.HasAccess = cameraViewFrame.HasAccess;
            cameraViewFrameDto.HasEditAccess = cameraViewFrame.HasEditAccess;
            // The camera reference is written only when a camera is attached and has an Id.
            // Otherwise CameraId and CameraServerId keep whatever the DTO constructor gave them,
            // and the case is logged at info level.
            if (cameraViewFrame.Camera != null &&
                cameraViewFrame.Camera.Id != null)
            {
                cameraViewFrameDto.CameraId = cameraViewFrame.Camera.Id.Value;
                cameraViewFrameDto.CameraServerId = cameraViewFrame.Camera.ServerId;
            }
            else
            {
               Log.Info("ConvertToDto - CameraViewFrame, camera == null");
            }

            return cameraViewFrameDto;
        }
        #endregion

        #region GridViewFrameDto <-> GridViewFrame
        /// <summary>
        /// Same new-versus-stored split as the camera frame, with Width and Height passed to either
        /// constructor.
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
                gridViewFrameDto = new GridViewFrameDto(
                    gridViewFrame.Id.Value,
                    gridViewFrame.Version.Value,
                    gridViewFrame.Name,
                    gridViewFrame.Width,
                    gridViewFrame.Height);
            }

            // The foreach casts each entry to GridLayoutItem, so a grid must hold only grid items.
            // Each one is converted directly by the GridLayoutItem overload, not through the
            // generic dispatcher. Items are added in list order.
            foreach (GridLayoutItem item in gridViewFrame.LayoutItems)
            {
                var gridLayoutItemDto = ConvertToDto(item);
                gridViewFrameDto.LayoutItems.Add(gridLayoutItemDto);
            }
            gridViewFrameDto.HasAccess = gridViewFrame.HasAccess;
            gridViewFrameDto.HasEditAccess = gridViewFrame.HasEditAccess;

            return gridViewFrameDto;
        }
        #endregion

        #region SalvoViewFrameDto <-> SequenceViewFrame
        /// <summary>
        /// Converts a sequence frame into a salvo DTO. Both constructors get a literal 0 as their
        /// final argument, whichever path is taken.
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
                salvoViewFrameDto = new SalvoViewFrameDto(
                sequenceViewFrame.Id.Value, sequenceViewFrame.Version.Value, sequenceViewFrame.Name, 0);
            }

            // Before each item is converted, its LayoutIndex on the source model is overwritten
            // with its position in the list, so the DTO receives a dense 0-based order. For
            // example, items holding indices 3, 8 and 9 are sent as 0, 1 and 2, and the model
            // keeps the new values afterwards.
            int index = 0;
            foreach (SalvoLayoutItem item in sequenceViewFrame.LayoutItems)
            {
                item.LayoutIndex = index++;
                var salvoLayoutItemDto = ConvertToDto(item);
                salvoViewFrameDto.LayoutItems.Add(salvoLayoutItemDto);
            }
            salvoViewFrameDto.HasAccess = sequenceViewFrame.HasAccess;
            salvoViewFrameDto.HasEditAccess = sequenceViewFrame.HasEditAccess;


            return salvoViewFrameDto;
        }
        #endregion

        #region ViewRootDto <-> ViewRoot
        /// <summary>
        /// The root frame has no new-versus-stored branch. Id and Version go to the constructor as
        /// they are, without .Value, and no access flags are copied.
        /// </summary>
        internal static ViewRootDto ConvertToDto(RootViewFrame rootViewFrame)
        {
            ViewRootDto viewRootDto = new ViewRootDto(rootViewFrame.Id, rootViewFrame.Version, rootViewFrame.Name);

            // Like the sequence frame, each child's LayoutIndex is renumbered in place from 0
            // before conversion. The foreach casts every entry to ViewGroupLayoutItem, so the
            // ViewGroupLayoutItem overload is chosen at compile time.
            int index = 0;
            foreach (ViewGroupLayoutItem item in rootViewFrame.LayoutItems)
            {
                item.LayoutIndex = index++;
                LayoutItemDto viewItemDto = ConvertToDto(item);
                viewRootDto.LayoutItems.Add(viewItemDto);
            }

            return viewRootDto;
        }
        #endregion

        #region HotspotViewFrameDto <-> HotspotViewFrame
        /// <summary>
        /// Only the frame's name and its layout items are placed in the DTO. Every item is
        /// converted in order, while the reverse conversion keeps only the first of them.
        /// </summary>
        internal static HotspotViewFrameDto ConvertToDto(HotspotViewFrame hotspot)
        {
            HotspotViewFrameDto hotspotDto = new HotspotViewFrameDto(hotspot.Name);
            foreach (HotspotLayoutItem item in hotspot.LayoutItems)
            {
                HotspotLayoutItemDto itemDto = ConvertToDto(item);
                hotspotDto.LayoutItems.Add(itemDto);
            }
            return hotspotDto;
        }
        #endregion

        #region MapViewFrameDto <-> MapViewFrame
        /// <summary>
        /// The map image is converted inline in the object initializer. A missing image stays null,
        /// because the MapImage overload returns null for null.
        /// </summary>
        internal static MapViewFrameDto ConvertToDto(MapViewFrame mapViewFrame)
        {
            MapViewFrameDto mapViewFrameDto = null;
            mapViewFrameDto = new MapViewFrameDto(mapViewFrame.Id, mapViewFrame.Version, mapViewFrame.Name) { MapImage = ConvertToDto(mapViewFrame.MapImage) };
            // Uses an indexed loop so the index can be written back as LayoutIndex. Each entry is
            // as-cast to MapLayoutItem, so every entry must be one, or the LayoutIndex assignment
            // has no object to act on.
            for (int i = 0; i < mapViewFrame.LayoutItems.Count; i++)
            {
                var item = mapViewFrame.LayoutItems[i] as MapLayoutItem;
                item.LayoutIndex = i;
                // Because item is typed MapLayoutItem, this binds to the private MapLayoutItem
                // overload further down, not the public LayoutItem dispatcher.
                var mapLayoutItemDto = ConvertToDto(item);
                mapViewFrameDto.LayoutItems.Add(mapLayoutItemDto);
            }
            mapViewFrameDto.HasAccess = mapViewFrame.HasAccess;
            mapViewFrameDto.HasEditAccess = mapViewFrame.HasEditAccess;


            return mapViewFrameDto;
        }

        /// <summary>
        /// Null-safe: a frame without an image produces a null DTO. Otherwise the id, version, file
        /// name and checksum are carried, with the checksum going through SetChecksum rather than a
        /// property.
        /// </summary>
        internal static MapImageDto ConvertToDto(MapImage mapImage)
        {
            if (mapImage == null)
            {
                return null;
            }

            MapImageDto mapImageDto = new MapImageDto(mapImage.Id, mapImage.Version);
            mapImageDto.FileName = mapImage.FileName;
            mapImageDto.SetChecksum(mapImage.Checksum);

            return mapImageDto;
        }
        #endregion

        #region HtmlViewFrameDto <-> HtmlViewFrame
        internal static WebpageViewFrameDto ConvertToDto(WebpageViewFrame html)
        {
            var url = html.Uri;
            if (!url.Contains("://"))
            {
                url = "http://" + url;
            }
            WebpageViewFrameDto htmlViewFrameDto = new WebpageViewFrameDto(html.Id, html.Version, html.Name, url);
            htmlViewFrameDto.HasAccess = html.HasAccess;
            htmlViewFrameDto.HasEditAccess = html.HasEditAccess;
            return htmlViewFrameDto;
        }

        #endregion

        #region AuxDeviceViewFrameDto <-> AuxDeviceViewFrame
        /// <summary>
        /// Id, version, name and access flags are all set in one initializer. The device reference
        /// is handled separately below.
        /// </summary>
        internal static AuxDeviceViewFrameDto ConvertToDto(AuxDeviceViewFrame auxDeviceViewFrame)
        {
            AuxDeviceViewFrameDto auxDeviceViewFrameDto = new AuxDeviceViewFrameDto(
                auxDeviceViewFrame.Id, auxDeviceViewFrame.Version, auxDeviceViewFrame.Name)
            {
                HasAccess = auxDeviceViewFrame.HasAccess,
                HasEditAccess = auxDeviceViewFrame.HasEditAccess
            };

            // The null-conditional covers both a missing Device and a Device without an Id. Either
            // case leaves DeviceId and DeviceServerId at their defaults and writes an info log
            // line.
            if (auxDeviceViewFrame.Device?.Id != null)
            {
                auxDeviceViewFrameDto.DeviceId = auxDeviceViewFrame.Device.Id.Value;
                auxDeviceViewFrameDto.DeviceServerId = auxDeviceViewFrame.Device.ServerId;
            }
            else
            {
                Log.Info("ConvertToDto - AuxDeviceViewFrame, device == null");
            }

            return auxDeviceViewFrameDto;
        }
        #endregion

        #region GroupViewFrameDto <-> GroupViewFrame
        /// <summary>
        /// Same structure as the grid conversion without dimensions. The foreach casts every entry
        /// to GroupLayoutItem, and access flags are copied after the items are added.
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
                groupViewFrameDto = new GroupViewFrameDto(
                groupViewFrame.Id.Value,
                groupViewFrame.Version.Value,
                groupViewFrame.Name);
            }

            foreach (GroupLayoutItem item in groupViewFrame.LayoutItems)
            {
                var groupLayoutItemDto = ConvertToDto(item);
                groupViewFrameDto.LayoutItems.Add(groupLayoutItemDto);
            }
            groupViewFrameDto.HasAccess = groupViewFrame.HasAccess;
            groupViewFrameDto.HasEditAccess = groupViewFrame.HasEditAccess;

            return groupViewFrameDto;
        }
        #endregion

        #region LabelViewFrameDto <-> LabelViewFrame
        /// <summary>
        /// Labels carry only id, version and name. No layout items or access flags are part of this
        /// DTO.
        /// </summary>
        internal static LabelViewFrameDto ConvertToDto(LabelViewFrame label)
        {
            return new LabelViewFrameDto(label.Id, label.Version, label.Name);
        }
        #endregion

        #region CameraViewFrameDto -> CameraViewFrame

        /// <summary>
        /// The frame is constructed from the DTO's Id, Version and ServerId, with Name and
        /// ViewIndex set in the same initializer.
        /// </summary>
        internal static CameraViewFrame ConvertToItem(CameraViewFrameDto cameraViewFrameDto)
        {
            CameraViewFrame cameraViewFrame = new CameraViewFrame(cameraViewFrameDto.Id, cameraViewFrameDto.Version, cameraViewFrameDto.ServerId)
            {
                Name = cameraViewFrameDto.Name,
                ViewIndex = cameraViewFrameDto.ViewIndex
            };

            // A CameraId of 0 stands for no camera, and the frame's Camera stays unset. Any other
            // value is paired with CameraServerId into a CameraId and resolved through the camera
            // cache service. FindOrCreatePlaceholder is expected to return a usable model even
            // when the camera is not yet cached.
            if (cameraViewFrameDto.CameraId != 0)
            {
                CameraId cameraId = new CameraId(cameraViewFrameDto.CameraId, cameraViewFrameDto.CameraServerId);
                ICameraCacheService cameraCacheService = ServiceLocator.Get<ICameraCacheService>();
                Common.Cameras.Data.CameraModel cameraModel = cameraCacheService.FindOrCreatePlaceholder(cameraId);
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

        #endregion

        #region GridViewFrameDto -> GridViewFrame

        /// <summary>
        /// The DTO's TotalHeight and TotalWidth become the frame's Height and Width. The opposite
        /// conversion passes Width and Height into the DTO constructor.
        /// </summary>
        internal static GridViewFrame ConvertToItem(GridViewFrameDto gridViewFrameDto)
        {
            GridViewFrame gridViewFrame = new GridViewFrame(gridViewFrameDto.Id, gridViewFrameDto.Version, gridViewFrameDto.ServerId);
            gridViewFrame.Name = gridViewFrameDto.Name;
            gridViewFrame.ViewIndex = gridViewFrameDto.ViewIndex;
            gridViewFrame.Height = gridViewFrameDto.TotalHeight;
            gridViewFrame.Width = gridViewFrameDto.TotalWidth;

            // The loop variable is typed GridLayoutItemDto, so each entry binds straight to the
            // GridLayoutItemDto overload and is stored as a LayoutItem. Order is kept as received.
            foreach (GridLayoutItemDto gridLayoutItemDto in gridViewFrameDto.LayoutItems)
            {
                LayoutItem gridLayoutItem = ConvertToItem(gridLayoutItemDto);
                gridViewFrame.LayoutItems.Add(gridLayoutItem);
            }
            gridViewFrame.HasAccess = gridViewFrameDto.HasAccess;
            gridViewFrame.HasEditAccess = gridViewFrameDto.HasEditAccess;

            return gridViewFrame;
        }

        #endregion

        #region SalvoViewFrameDto -> SequenceViewFrame
        /// <summary>
        /// Mirrors the sequence-to-salvo conversion without renumbering. LayoutIndex comes from
        /// each item DTO as sent.
        /// </summary>
        internal static SequenceViewFrame ConvertToItem(SalvoViewFrameDto salvoViewFrameDto)
        {
            SequenceViewFrame sequenceViewFrame = new SequenceViewFrame(salvoViewFrameDto.Id, salvoViewFrameDto.Version, salvoViewFrameDto.ServerId);
            sequenceViewFrame.Name = salvoViewFrameDto.Name;
            sequenceViewFrame.ViewIndex = salvoViewFrameDto.ViewIndex;

            foreach (SalvoLayoutItemDto salvoLayoutItemDto in salvoViewFrameDto.LayoutItems)
            {
                LayoutItem salvoLayoutItem = ConvertToItem(salvoLayoutItemDto);
                sequenceViewFrame.LayoutItems.Add(salvoLayoutItem);
            }
            sequenceViewFrame.HasAccess = salvoViewFrameDto.HasAccess;
            sequenceViewFrame.HasEditAccess = salvoViewFrameDto.HasEditAccess;

            return sequenceViewFrame;
        }
        #endregion

        #region MapViewFrameDto -> MapViewFrame

        /// <summary>
        /// The map image is resolved before the items. A null image DTO gives a frame with a null
        /// MapImage.
        /// </summary>
        internal static MapViewFrame ConvertToItem(MapViewFrameDto mapViewFrameDto)
        {
            MapViewFrame mapViewFrame = new MapViewFrame(mapViewFrameDto.Id, mapViewFrameDto.Version, mapViewFrameDto.ServerId);
            mapViewFrame.Name = mapViewFrameDto.Name;
            mapViewFrame.ViewIndex = mapViewFrameDto.ViewIndex;
            mapViewFrame.MapImage = ConvertToItem(mapViewFrameDto.MapImage);

            foreach (MapLayoutItemDto mapLayoutItemDto in mapViewFrameDto.LayoutItems)
            {
                LayoutItem mapLayoutItem = ConvertToItem(mapLayoutItemDto);
                mapViewFrame.LayoutItems.Add(mapLayoutItem);
            }
            mapViewFrame.HasAccess = mapViewFrameDto.HasAccess;
            mapViewFrame.HasEditAccess = mapViewFrameDto.HasEditAccess;

            return mapViewFrame;
        }

        /// <summary>
        /// Rebuilds a group frame. The loop locals are named after grids but hold
        /// GroupLayoutItemDto and GroupLayoutItem instances converted by the group overload.
        /// </summary>
        internal static GroupViewFrame ConvertToItem(GroupViewFrameDto groupViewFrameDto)
        {
            GroupViewFrame groupViewFrame = new GroupViewFrame(groupViewFrameDto.Id, groupViewFrameDto.Version, groupViewFrameDto.ServerId);
            groupViewFrame.Name = groupViewFrameDto.Name;
            groupViewFrame.ViewIndex = groupViewFrameDto.ViewIndex;

            foreach (GroupLayoutItemDto gridLayoutItemDto in groupViewFrameDto.LayoutItems)
            {
                LayoutItem gridLayoutItem = ConvertToItem(gridLayoutItemDto);
                groupViewFrame.LayoutItems.Add(gridLayoutItem);
            }
            groupViewFrame.HasAccess = groupViewFrameDto.HasAccess;
            groupViewFrame.HasEditAccess = groupViewFrameDto.HasEditAccess;

            return groupViewFrame;
        }

        /// <summary>
        /// Null in, null out, so a map without an image round-trips as null. The checksum is read
        /// through GetChecksum, the counterpart of SetChecksum used in the other direction.
        /// </summary>
        internal static MapImage ConvertToItem(MapImageDto mapImageDto)
        {
            if(mapImageDto == null)
            {
                return null;
            }
            MapImage mapImage = new MapImage(mapImageDto.Id, mapImageDto.Version, mapImageDto.ServerId);
            mapImage.FileName = mapImageDto.FileName;
            mapImage.Checksum = mapImageDto.GetChecksum();

            return mapImage;
        }

        #endregion

        #region ViewRootDto -> RootViewFrame
        /// <summary>
        /// Each child goes through the generic LayoutItemDto dispatcher because the loop variable
        /// is declared with var over the DTO's item list. Only Name is copied besides the id
        /// triple. ViewIndex and access flags are not set on the root.
        /// </summary>
        internal static RootViewFrame ConvertToItem(ViewRootDto viewRootDto)
        {
            RootViewFrame viewRoot = new RootViewFrame(viewRootDto.Id, viewRootDto.Version, viewRootDto.ServerId);
            viewRoot.Name = viewRootDto.Name;

            foreach (var viewItemDto in viewRootDto.LayoutItems)
            {
                var viewItem = ConvertToItem(viewItemDto);
                viewRoot.LayoutItems.Add(viewItem);
            }
            return viewRoot;
        }
        #endregion

        #region HotspotViewFrameDto -> HotspotViewFrame
        /// <summary>
        /// The model keeps a single InitialLayoutItem instead of a list. An empty DTO list gives
        /// null. Otherwise only the first entry is converted through the dispatcher and cast to
        /// HotspotLayoutItem, so that entry must be a hotspot item DTO, and any further entries are
        /// dropped.
        /// </summary>
        internal static HotspotViewFrame ConvertToItem(HotspotViewFrameDto hotspotViewFrameDto)
        {
            HotspotViewFrame hotspotDO = new HotspotViewFrame(hotspotViewFrameDto.Id, hotspotViewFrameDto.Version, hotspotViewFrameDto.ServerId);
            hotspotDO.Name = hotspotViewFrameDto.Name;
            hotspotDO.ViewIndex = hotspotViewFrameDto.ViewIndex;
            if (hotspotViewFrameDto.LayoutItems.Count == 0) hotspotDO.InitialLayoutItem = null;
            else hotspotDO.InitialLayoutItem = (HotspotLayoutItem)ConvertToItem(hotspotViewFrameDto.LayoutItems[0]);
            return hotspotDO;
        }
        #endregion

        #region HtmlViewFrameDto -> HtmlViewFrame

        /// <summary>
        /// A plain field copy. Url is taken as sent, with no scheme handling on this side.
        /// </summary>
        internal static WebpageViewFrame ConvertToItem(WebpageViewFrameDto htmlDto)
        {
            WebpageViewFrame htmlDO = new WebpageViewFrame(htmlDto.Id, htmlDto.Version, htmlDto.ServerId);

            htmlDO.Name = htmlDto.Name;
            htmlDO.ViewIndex = htmlDto.ViewIndex;
            htmlDO.Uri = htmlDto.Url;
            htmlDO.HasAccess = htmlDto.HasAccess;
            htmlDO.HasEditAccess = htmlDto.HasEditAccess;
            return htmlDO;
        }

        #endregion

        #region AuxDeviceViewFrameDto -> AuxDeviceViewFrame

        /// <summary>
        /// Identity, name, index and access flags are set first, so they are present whether or not
        /// a device is resolved below.
        /// </summary>
        internal static AuxDeviceViewFrame ConvertToItem(AuxDeviceViewFrameDto deviceDto)
        {
            AuxDeviceViewFrame viewFrame = new AuxDeviceViewFrame(deviceDto.Id, deviceDto.Version, deviceDto.ServerId)
            {
                Name = deviceDto.Name,
                ViewIndex = deviceDto.ViewIndex,
                HasAccess = deviceDto.HasAccess,
                HasEditAccess = deviceDto.HasEditAccess

            };

            // A DeviceId of 0 means no device. Device stays unset, and the event is logged.
            if (deviceDto.DeviceId != 0)
            {
                DeviceModel device = null;

                // The device id and its server id are paired into a DeviceId for the cache lookup.
                DeviceId deviceId = new DeviceId(deviceDto.DeviceId, deviceDto.DeviceServerId);
                IDeviceCacheService deviceCacheService = ServiceLocator.Get<IDeviceCacheService>();
                device = deviceCacheService.FindOrCreatePlaceholder(deviceId);
                // If the cache returns nothing, a bare DeviceModel with the same id and server id
                // and an empty name is created, so the frame still refers to the right device.
                if (device == null)
                {
                    device = new DeviceModel(deviceDto.DeviceId, serverId: deviceDto.DeviceServerId)
                    {
                        Name = string.Empty
                    };
                }
                viewFrame.Device = device;
            }
            else
            {
                Log.Info("ConvertToDO - AuxDeviceViewFrame, device == null");
            }

            return viewFrame;
        }

        #endregion

        #region LabelViewFrameDto -> LabelViewFrame
        /// <summary>
        /// Builds the label frame from the id triple plus Name and ViewIndex. This is what the
        /// frame dispatcher calls for LabelViewFrameDto.
        /// </summary>
        internal static LabelViewFrame ConvertToDO(LabelViewFrameDto labelDto)
        {
            return new LabelViewFrame(labelDto.Id, labelDto.Version, labelDto.ServerId)
            {
                Name = labelDto.Name,
                ViewIndex = labelDto.ViewIndex
            };
        }
        #endregion

        #endregion

        #region LayoutItems

        #region LayoutItemDto -> LayoutItem
        /// <summary>
        /// Generic entry point for item DTOs. Null is rejected with an ArgumentException. The
        /// nested else blocks work as an else-if chain over grid, salvo, view-group, hotspot, map
        /// and group, in that order, and anything else raises InvalidOperationException.
        /// </summary>
        internal static LayoutItem ConvertToItem(LayoutItemDto layoutItemDto)
        {
            if (layoutItemDto == null)
            {
                throw new System.ArgumentException("parameter layoutItemDto cannot be null", nameof(layoutItemDto));
            }

            // Stays null only until one branch assigns it. Every path that does not assign it
            // throws instead.
            LayoutItem layoutItem = null;

            GridLayoutItemDto gridLayoutItemDto;
            SalvoLayoutItemDto sequenceLayoutItemDto;
            ViewGroupLayoutItemDto viewGroupLayoutItemDto;
            HotspotLayoutItemDto hotspotLayoutItemDto;
            MapLayoutItemDto mapLayoutItemDto;
            GroupLayoutItemDto groupLayoutItemDto;

            if ((gridLayoutItemDto = layoutItemDto as GridLayoutItemDto) != null)
            {
                layoutItem = ConvertToItem(gridLayoutItemDto);
            }
            else
            {
                if ((sequenceLayoutItemDto = layoutItemDto as SalvoLayoutItemDto) != null)
                {
                    layoutItem = ConvertToItem(sequenceLayoutItemDto);
                }
                else
                {
                    if ((viewGroupLayoutItemDto = layoutItemDto as ViewGroupLayoutItemDto) != null)
                    {
                        layoutItem = ConvertToItem(viewGroupLayoutItemDto);
                    }
                    else
                    {
                        if ((hotspotLayoutItemDto = layoutItemDto as HotspotLayoutItemDto) != null)
                        {
                            layoutItem = ConvertToItem(hotspotLayoutItemDto);
                        }
                        else
                        {
                            if ((mapLayoutItemDto = layoutItemDto as MapLayoutItemDto) != null)
                            {
                                layoutItem = ConvertToItem(mapLayoutItemDto);
                            }
                            else
                            {
                                if ((groupLayoutItemDto = layoutItemDto as GroupLayoutItemDto) != null)
                                {
                                    layoutItem = ConvertToItem(groupLayoutItemDto);
                                }
                                else
                                {
                                    throw new System.InvalidOperationException("Could not convert type " + layoutItemDto.GetType());
                                }
                            }
                        }

                    }
                }
            }


            return layoutItem;
        }

        #region GridLayoutItemDto <-> GridLayoutItem
        /// <summary>
        /// The referenced frame is carried only as ViewFrameId and ParentId numbers. No ViewFrame
        /// object is resolved here, so linking item to frame is left to whatever consumes these
        /// ids.
        /// </summary>
        internal static GridLayoutItem ConvertToItem(GridLayoutItemDto gridLayoutItemDto)
        {
            GridLayoutItem gridLayoutItem = new GridLayoutItem(gridLayoutItemDto.Id, gridLayoutItemDto.Version,gridLayoutItemDto.ServerId, gridLayoutItemDto.ViewIsOwned)
            {
            ParentId = gridLayoutItemDto.ParentId,
            ViewFrameId = gridLayoutItemDto.ViewFrameId,
            LayoutIndex = gridLayoutItemDto.LayoutIndex,
                ForcedQuality = gridLayoutItemDto.ForcedQuality,
                Column = gridLayoutItemDto.Column,
                Row = gridLayoutItemDto.Row,
                Width = gridLayoutItemDto.Width,
                Height = gridLayoutItemDto.Height
            };
            return gridLayoutItem;
        }
        #endregion

        #region SalvoLayoutItemDto <-> SalvoLayoutItem
        /// <summary>
        /// PresetName and PresetToken are combined into a new Preset object rather than copied as
        /// two fields. DwellTime and LayoutIndex come straight from the DTO.
        /// </summary>
        internal static SalvoLayoutItem ConvertToItem(SalvoLayoutItemDto salvoItemDto)
        {
            SalvoLayoutItem salvoItem = new SalvoLayoutItem(salvoItemDto.Id, salvoItemDto.Version,salvoItemDto.ServerId, salvoItemDto.ViewIsOwned);
            salvoItem.ParentId = salvoItemDto.ParentId;
            salvoItem.ViewFrameId = salvoItemDto.ViewFrameId;
            salvoItem.DwellTime = salvoItemDto.DwellTime;
            salvoItem.Preset = new Preset(salvoItemDto.PresetName, salvoItemDto.PresetToken);
            salvoItem.LayoutIndex = salvoItemDto.LayoutIndex;
            salvoItem.ForcedQuality = salvoItemDto.ForcedQuality;
            return salvoItem;
        }
        #endregion

        #region HotspotLayoutItemDto -> HotspotLayoutItem
        internal static HotspotLayoutItem ConvertToItem(HotspotLayoutItemDto hotspotLayoutItemDto)
        {
            // ViewIsOwned is given to the constructor and assigned again in the initializer with
            // the same value. No LayoutIndex is set for hotspot items.
            HotspotLayoutItem hotspotLayoutItem = new HotspotLayoutItem(hotspotLayoutItemDto.Id, hotspotLayoutItemDto.Version, hotspotLayoutItemDto.ServerId, hotspotLayoutItemDto.ViewIsOwned)
            {
                ParentId = hotspotLayoutItemDto.ParentId,
                ViewFrameId = hotspotLayoutItemDto.ViewFrameId,
                ViewIsOwned = hotspotLayoutItemDto.ViewIsOwned,
                ForcedQuality = hotspotLayoutItemDto.ForcedQuality
            };
            return hotspotLayoutItem;
        }
        #endregion

        #region LabelParametersDto -> LabelParameters
        /// <summary>
        /// Null-safe, since a map item may have no label settings. The color is rebuilt with
        /// Color.FromRgb from three byte channels, so alpha is always fully opaque after
        /// conversion. For example, a label color with alpha 128 sent through ConvertToDto comes
        /// back with alpha 255.
        /// </summary>
        internal static LabelParameters ConvertToItem(LabelParametersDto labelParametersDto)
        {
            if (labelParametersDto != null)
            {
            return new LabelParameters(labelParametersDto.Id, labelParametersDto.Version, labelParametersDto.ServerId)
            {
                Rotation = labelParametersDto.Rotation,
                ItalicFont = labelParametersDto.ItalicFont,
                UnderlineFont = labelParametersDto.UnderlineFont,
                Name = labelParametersDto.Name,
                Size = labelParametersDto.Size,
                    LabelColor = System.Windows.Media.Color.FromRgb(
                        labelParametersDto.LabelColorR,
                        labelParametersDto.LabelColorG,
                        labelParametersDto.LabelColorB)
                    };
            }

            return null;
        }

        /// <summary>
        /// Null-safe like the label parameters. The name position goes through the NamePositionDto
        /// mapping, which throws for values other than Bottom and Top. Both icon and coverage-area
        /// colors are rebuilt opaque from their R, G and B bytes.
        /// </summary>
        internal static IconParameters ConvertToItem(IconParametersDto iconParametersDto)
        {
            if (iconParametersDto != null)
            {
            IconParameters iconParameters = new IconParameters(iconParametersDto.Id, iconParametersDto.Version, iconParametersDto.ServerId)
            {
                MapIconSize = iconParametersDto.MapIconSize,
                ShowIconName = iconParametersDto.ShowName,
                SelectedNamePosition = ConvertToItem(iconParametersDto.NamePosition),
                IconTemplateKey = iconParametersDto.IconTemplateKey,
                    IconColor = System.Windows.Media.Color.FromRgb(
                        iconParametersDto.IconColorR,
                        iconParametersDto.IconColorG,
                        iconParametersDto.IconColorB),
                ShowCoverageArea = iconParametersDto.ShowCoverageArea,
                CoverageAreaRange = iconParametersDto.CoverageAreaRange,
                CoverageAreaWidth = iconParametersDto.CoverageAreaWidth,
                  CoverageAreaColor = System.Windows.Media.Color.FromRgb(
                    iconParametersDto.CoverageAreaColorR,
                    iconParametersDto.CoverageAreaColorG,
                    iconParametersDto.CoverageAreaColorB),
                CoverageAreaRotation = iconParametersDto.CoverageAreaRotation
                };

            return iconParameters;
            }
            return null;
        }

        #region MapLayoutItemDto <-> MapLayoutItem

        /// <summary>
        /// Label and icon parameters are converted through their null-tolerant overloads, so a map
        /// item DTO without them yields null parameter objects rather than failing.
        /// </summary>
        internal static MapLayoutItem ConvertToItem(MapLayoutItemDto mapLayoutItemDto)
        {
            MapLayoutItem mapLayoutItem = new MapLayoutItem(mapLayoutItemDto.Id, mapLayoutItemDto.Version,mapLayoutItemDto.ServerId, mapLayoutItemDto.ViewIsOwned)
            {
                ParentId = mapLayoutItemDto.ParentId,
                ViewFrameId = mapLayoutItemDto.ViewFrameId,
                PosX = mapLayoutItemDto.PosX,
                PosY = mapLayoutItemDto.PosY,
                LayoutIndex = mapLayoutItemDto.LayoutIndex,
                ForcedQuality = mapLayoutItemDto.ForcedQuality,
                LabelParameters = ConvertToItem(mapLayoutItemDto.LabelParametersDto),
                IconParameters = ConvertToItem(mapLayoutItemDto.IconParametersDto)
            };
            return mapLayoutItem;
        }

        /// <summary>
        /// A closed mapping of the two supported positions. Any other value, such as an undefined
        /// enum number cast in, raises the exception built by Asserter.FailException.
        /// </summary>
        internal static NamePosition ConvertToItem(NamePositionDto namePosition)
        {
            switch (namePosition)
            {
                case NamePositionDto.Bottom:
                    return NamePosition.Bottom;
                case NamePositionDto.Top:
                    return NamePosition.Top;
                default:
                    throw Asserter.FailException("{0} not supported: {1}", nameof(NamePositionDto), namePosition);
            }
        }

        #endregion

        #region GroupLayoutItemDto <-> GroupLayoutItem
        /// <summary>
        /// Copies the id triple, ViewIsOwned, ParentId, ViewFrameId, LayoutIndex and ForcedQuality.
        /// The frame itself stays as an id reference.
        /// </summary>
        internal static GroupLayoutItem ConvertToItem(GroupLayoutItemDto groupItemDto)
        {
            GroupLayoutItem groupItem = new GroupLayoutItem(groupItemDto.Id, groupItemDto.Version, groupItemDto.ServerId, groupItemDto.ViewIsOwned);
            groupItem.ParentId = groupItemDto.ParentId;
            groupItem.ViewFrameId = groupItemDto.ViewFrameId;
            groupItem.LayoutIndex = groupItemDto.LayoutIndex;
            groupItem.ForcedQuality = groupItemDto.ForcedQuality;
            return groupItem;
        }
        #endregion

        #endregion
        #region LayoutItem -> LayoutItemDto
        /// <summary>
        /// Mirror of the DTO dispatcher. Null throws ArgumentException, the six supported item
        /// types are tried in the same order as the DTO side, and any other type throws
        /// InvalidOperationException.
        /// </summary>
        internal static LayoutItemDto ConvertToDto(LayoutItem layoutItem)
        {
            if (layoutItem == null)
            {
                throw new System.ArgumentException("parameter layoutItem cannot be null", nameof(layoutItem));
            }
            LayoutItemDto layoutItemDto = null;

            GridLayoutItem gridLayoutItem;
            SalvoLayoutItem salvoLayoutItem;
            ViewGroupLayoutItem viewGroupLayoutItem;
            HotspotLayoutItem hotspotLayoutItem;
            MapLayoutItem mapLayoutItem;
            GroupLayoutItem groupLayoutItem;


            if ((gridLayoutItem = layoutItem as GridLayoutItem) != null)
            {
                layoutItemDto = ConvertToDto(gridLayoutItem);
            }
            else
            {
                if ((salvoLayoutItem = layoutItem as SalvoLayoutItem) != null)
                {
                    layoutItemDto = ConvertToDto(salvoLayoutItem);
                }
                else
                {
                    if ((viewGroupLayoutItem = layoutItem as ViewGroupLayoutItem) != null)
                    {
                        layoutItemDto = ConvertToDto(viewGroupLayoutItem);
                    }
                    else
                    {
                        if ((hotspotLayoutItem = layoutItem as HotspotLayoutItem) != null)
                        {
                            layoutItemDto = ConvertToDto(hotspotLayoutItem);
                        }
                        else
                        {
                            if ((mapLayoutItem = layoutItem as MapLayoutItem) != null)
                            {
                                layoutItemDto = ConvertToDto(mapLayoutItem);
                            }
                            else
                            {
                                if ((groupLayoutItem = layoutItem as GroupLayoutItem) != null)
                                {
                                    layoutItemDto = ConvertToDto(groupLayoutItem);
                                }
                                else
                                {
                                    throw new System.InvalidOperationException("Could not convert type " + layoutItem.GetType());
                                }

                            }
                        }

                    }
                }
            }


            return layoutItemDto;
        }

        #region GridLayoutItem <-> GridLayoutItemDto

        /// <summary>
        /// Chooses among six constructor shapes by two questions: is the item new, and is its frame
        /// absent, new or stored? A new frame is converted recursively through the frame dispatcher
        /// and embedded whole. A stored frame is sent by Id only. For example, a new item showing a
        /// stored camera frame with Id 42 becomes a DTO holding 42 plus the grid geometry.
        /// </summary>
        internal static GridLayoutItemDto ConvertToDto(GridLayoutItem gridLayoutItem)
        {
            GridLayoutItemDto gridLayoutItemDto = null;
            if (gridLayoutItem.IsNewDatabaseModel())
            {
                // A new item with no frame sends only column, row, width, height and LayoutIndex.
                // ForcedQuality is not passed in this constructor call.
                if (gridLayoutItem.ViewFrame == null)
                {
                    gridLayoutItemDto = new GridLayoutItemDto(gridLayoutItem.Column, gridLayoutItem.Row, gridLayoutItem.Width, gridLayoutItem.Height, gridLayoutItem.LayoutIndex);
                }
                else
                {
                    if (gridLayoutItem.ViewFrame.IsNewDatabaseModel())
                    {
                        gridLayoutItemDto = new GridLayoutItemDto(ConvertToDto(gridLayoutItem.ViewFrame), gridLayoutItem.Column, gridLayoutItem.Row, gridLayoutItem.Width, gridLayoutItem.Height, gridLayoutItem.LayoutIndex, gridLayoutItem.ForcedQuality);
                    }
                    else
                    {
                        gridLayoutItemDto = new GridLayoutItemDto(gridLayoutItem.ViewFrame.Id.Value, gridLayoutItem.Column, gridLayoutItem.Row, gridLayoutItem.Width, gridLayoutItem.Height, gridLayoutItem.LayoutIndex, gridLayoutItem.ForcedQuality);
                    }

                }
            }
            else
            {

                // For a stored item, Id and Version are read with .Value, so both must be set. The
                // named arguments keep ViewIsOwned and geometry explicit in the long constructor
                // call.
                if (gridLayoutItem.ViewFrame == null)
                {
                    gridLayoutItemDto = new GridLayoutItemDto(gridLayoutItem.Id.Value, gridLayoutItem.Version.Value, viewIsOwned: gridLayoutItem.ViewIsOwned, column: gridLayoutItem.Column, row: gridLayoutItem.Row, width: gridLayoutItem.Width, height: gridLayoutItem.Height, layoutIndex: gridLayoutItem.LayoutIndex, forcedQuality: gridLayoutItem.ForcedQuality);
                }
                else
                {
                    // When a stored item points at a new frame, the same embedding constructor as
                    // for new items is used. The item's own Id and Version are not part of that
                    // call.
                    if (gridLayoutItem.ViewFrame.IsNewDatabaseModel())
                    {
                        gridLayoutItemDto = new GridLayoutItemDto(ConvertToDto(gridLayoutItem.ViewFrame), gridLayoutItem.Column, gridLayoutItem.Row, gridLayoutItem.Width, gridLayoutItem.Height, gridLayoutItem.LayoutIndex, gridLayoutItem.ForcedQuality);
                    }
                    else
                    {
                        gridLayoutItemDto = new GridLayoutItemDto(gridLayoutItem.Id.Value, gridLayoutItem.Version.Value, gridLayoutItem.ViewFrame.Id.Value, viewIsOwned: gridLayoutItem.ViewIsOwned, column: gridLayoutItem.Column, row: gridLayoutItem.Row, width: gridLayoutItem.Width, height: gridLayoutItem.Height, layoutIndex: gridLayoutItem.LayoutIndex, forcedQuality: gridLayoutItem.ForcedQuality);
                    }
                }

            }

            return gridLayoutItemDto;
        }
        #endregion

        #region SalvoLayoutItem <-> SalvoLayoutItemDto
        /// <summary>
        /// Salvo items follow the same six-way split as grid items, with dwell time, preset name
        /// and token in place of geometry. The new-item, no-frame shape sends dwell time, index and
        /// preset but no ForcedQuality.
        /// </summary>
        internal static SalvoLayoutItemDto ConvertToDto(SalvoLayoutItem salvoItem)
        {
            SalvoLayoutItemDto salvoLayoutItemDto = null;
            if (salvoItem.IsNewDatabaseModel())
            {
                if (salvoItem.ViewFrame == null)
                {
                    salvoLayoutItemDto = new SalvoLayoutItemDto(salvoItem.DwellTime, salvoItem.LayoutIndex, salvoItem.PresetName, salvoItem.PresetToken);
                }
                else
                {
                    if (salvoItem.ViewFrame.IsNewDatabaseModel())
                    {
                        salvoLayoutItemDto = new SalvoLayoutItemDto(ConvertToDto(salvoItem.ViewFrame), salvoItem.DwellTime,
                            salvoItem.LayoutIndex, salvoItem.PresetName, salvoItem.PresetToken, salvoItem.ForcedQuality);
                    }
                    else
                    {
                        salvoLayoutItemDto = new SalvoLayoutItemDto(salvoItem.ViewFrame.Id.Value, salvoItem.DwellTime,
                            salvoItem.LayoutIndex, salvoItem.PresetName, salvoItem.PresetToken, salvoItem.ForcedQuality);
                    }

                }
            }
            else
            {

                if (salvoItem.ViewFrame == null)
                {
                    salvoLayoutItemDto = new SalvoLayoutItemDto(salvoItem.Id.Value, salvoItem.Version.Value,
                        viewIsOwned: salvoItem.ViewIsOwned, dwellTime: salvoItem.DwellTime, layoutIndex: salvoItem.LayoutIndex,
                        presetName: salvoItem.PresetName, presetToken: salvoItem.PresetToken, forcedQuality: salvoItem.ForcedQuality);
                }
                else
                {
                    // A new frame is embedded by recursive conversion here as well, and only the
                    // stored-frame branch passes the item's own Id, Version and the frame's Id.
                    if (salvoItem.ViewFrame.IsNewDatabaseModel())
                    {
                        salvoLayoutItemDto = new SalvoLayoutItemDto(ConvertToDto(salvoItem.ViewFrame), salvoItem.DwellTime,
                            salvoItem.LayoutIndex, salvoItem.PresetName, salvoItem.PresetToken, salvoItem.ForcedQuality);
                    }
                    else
                    {
                        salvoLayoutItemDto = new SalvoLayoutItemDto(salvoItem.Id.Value, salvoItem.Version.Value,
                            salvoItem.ViewFrame.Id.Value, viewIsOwned: salvoItem.ViewIsOwned, dwellTime: salvoItem.DwellTime,
                            layoutIndex: salvoItem.LayoutIndex, presetName: salvoItem.PresetName,
                            presetToken: salvoItem.PresetToken, forcedQuality: salvoItem.ForcedQuality);
                    }
                }

            }

            return salvoLayoutItemDto;
        }
        #endregion

        #region HotspotLayoutItem -> HotspotLayoutItemDto
        /// <summary>
        /// Hotspot items have no layout index or geometry. A new item without a frame uses the
        /// parameterless DTO constructor, and the other shapes differ only in which ids they carry.
        /// </summary>
        internal static HotspotLayoutItemDto ConvertToDto(HotspotLayoutItem layoutItem)
        {
            HotspotLayoutItemDto hotspotLayoutItemDto = null;
            if (layoutItem.IsNewDatabaseModel())
            {
                if (layoutItem.ViewFrame == null)
                {
                    hotspotLayoutItemDto = new HotspotLayoutItemDto();
                }
                else
                {
                    if (layoutItem.ViewFrame.IsNewDatabaseModel())
                    {
                        hotspotLayoutItemDto = new HotspotLayoutItemDto(ConvertToDto(layoutItem.ViewFrame), layoutItem.ForcedQuality);
                    }
                    else
                    {
                        hotspotLayoutItemDto = new HotspotLayoutItemDto(layoutItem.ViewFrame.Id.Value, layoutItem.ForcedQuality);
                    }
                }
            }
            else
            {

                if (layoutItem.ViewFrame == null)
                {
                    hotspotLayoutItemDto = new HotspotLayoutItemDto(layoutItem.Id.Value, layoutItem.Version.Value, viewIsOwned: layoutItem.ViewIsOwned, forcedQuality: layoutItem.ForcedQuality);
                }
                else
                {
                    if (layoutItem.ViewFrame.IsNewDatabaseModel())
                    {
                        hotspotLayoutItemDto = new HotspotLayoutItemDto(ConvertToDto(layoutItem.ViewFrame), layoutItem.ForcedQuality);
                    }
                    else
                    {
                        hotspotLayoutItemDto = new HotspotLayoutItemDto(layoutItem.Id.Value, layoutItem.Version.Value, layoutItem.ViewFrame.Id.Value, viewIsOwned: layoutItem.ViewIsOwned, forcedQuality: layoutItem.ForcedQuality);
                    }
                }

            }
            return hotspotLayoutItemDto;
        }
        #endregion

        #region ViewGroupLayoutItem -> ViewGroupLayoutItemDto
        /// <summary>
        /// New view-group items always embed their frame by recursive conversion, with no null
        /// check, so a new item must already have a ViewFrame. Stored items instead send numeric
        /// ids.
        /// </summary>
        internal static ViewGroupLayoutItemDto ConvertToDto(ViewGroupLayoutItem layoutItem)
        {
            ViewGroupLayoutItemDto viewGroupLayoutItemDto = null;
            if (layoutItem.IsNewDatabaseModel())
            {
                viewGroupLayoutItemDto = new ViewGroupLayoutItemDto(ConvertToDto(layoutItem.ViewFrame), layoutItem.LayoutIndex, layoutItem.ForcedQuality);
            }
            else
            {
                // -1 marks a frame or parent that is missing or has no Id yet. The explicit int
                // casts run only after the Id null checks, so they always have a value to read.
                int viewFrameId = -1;
                if (layoutItem.ViewFrame != null)
                {
                    if (layoutItem.ViewFrame.Id != null)
                    {
                        viewFrameId = (int)layoutItem.ViewFrame.Id;
                    }
                }
                int parentId = -1;
                if (layoutItem.Parent != null)
                {
                    if (layoutItem.Parent.Id != null)
                    {
                        parentId = (int)layoutItem.Parent.Id;
                    }
                }
                viewGroupLayoutItemDto = new ViewGroupLayoutItemDto(layoutItem.Id.Value, layoutItem.Version.Value, viewFrameId, parentId, layoutItem.ViewIsOwned, layoutItem.LayoutIndex, layoutItem.ForcedQuality);
            }

            return viewGroupLayoutItemDto;
        }
        #endregion

        #region ViewGroupLayoutItemDto -> ViewGroupLayoutItem
        /// <summary>
        /// Rebuilds the item from ids alone. ViewFrameId and ParentId are numbers, including the -1
        /// marker written by ConvertToDto when the frame or parent had no Id.
        /// </summary>
        internal static ViewGroupLayoutItem ConvertToItem(ViewGroupLayoutItemDto viewGroupLayoutItemDto)
        {
            ViewGroupLayoutItem viewGroupLayoutItem = new ViewGroupLayoutItem(viewGroupLayoutItemDto.Id, viewGroupLayoutItemDto.Version, viewGroupLayoutItemDto.ServerId, viewGroupLayoutItemDto.ViewIsOwned);
            viewGroupLayoutItem.ViewFrameId = viewGroupLayoutItemDto.ViewFrameId;
            viewGroupLayoutItem.ParentId = viewGroupLayoutItemDto.ParentId;
            viewGroupLayoutItem.LayoutIndex = viewGroupLayoutItemDto.LayoutIndex;
            viewGroupLayoutItem.ForcedQuality = viewGroupLayoutItemDto.ForcedQuality;

            return viewGroupLayoutItem;

        }
        #endregion

        #region GroupLayoutItem <-> GroupLayoutItemDto
        /// <summary>
        /// Builds the group item DTO through the same six-way new-versus-stored split as grid
        /// items, then adds the parent link as a separate step.
        /// </summary>
        internal static GroupLayoutItemDto ConvertToDto(GroupLayoutItem groupItem)
        {
            GroupLayoutItemDto groupLayoutItemDto = null;
            if (groupItem.IsNewDatabaseModel())
            {
                if (groupItem.ViewFrame == null)
                {
                    // A new item with no frame carries only its LayoutIndex.
                    groupLayoutItemDto = new GroupLayoutItemDto(groupItem.LayoutIndex);
                }
                else
                {
                    if (groupItem.ViewFrame.IsNewDatabaseModel())
                    {
                        groupLayoutItemDto = new GroupLayoutItemDto(ConvertToDto(groupItem.ViewFrame), groupItem.LayoutIndex, groupItem.ForcedQuality);
                    }
                    else
                    {
                        groupLayoutItemDto = new GroupLayoutItemDto(groupItem.ViewFrame.Id.Value, groupItem.LayoutIndex, groupItem.ForcedQuality);
                    }

                }
            }
            else
            {

                if (groupItem.ViewFrame == null)
                {
                    groupLayoutItemDto = new GroupLayoutItemDto(groupItem.Id.Value, groupItem.Version.Value, viewIsOwned: groupItem.ViewIsOwned, layoutIndex: groupItem.LayoutIndex, forcedQuality: groupItem.ForcedQuality);
                }
                else
                {
                    if (groupItem.ViewFrame.IsNewDatabaseModel())
                    {
                        groupLayoutItemDto = new GroupLayoutItemDto(ConvertToDto(groupItem.ViewFrame), groupItem.LayoutIndex, groupItem.ForcedQuality);
                    }
                    else
                    {
                        groupLayoutItemDto = new GroupLayoutItemDto(groupItem.Id.Value, groupItem.Version.Value, groupItem.ViewFrame.Id.Value, viewIsOwned: groupItem.ViewIsOwned, layoutIndex: groupItem.LayoutIndex, forcedQuality: groupItem.ForcedQuality);
                    }
                }

            }
            // ParentId is set after construction, whichever shape was chosen, but only when a
            // parent with an Id exists. Otherwise the DTO keeps the ParentId its constructor left.
            if (groupItem.Parent?.Id != null)
            {
                groupLayoutItemDto.ParentId = (int)groupItem.Parent.Id;
            }

            return groupLayoutItemDto;
        }
        #endregion
        #endregion

        #endregion
        #region ICollection<ViewFrameDto> -> ViewFrameList

        /// <summary>
        /// Converts each DTO through the frame dispatcher and keys it by its Id cast to int. Every
        /// converted frame must therefore have an Id, because the explicit cast needs a value. An
        /// unsupported DTO type stops the whole list with the dispatcher's exception.
        /// </summary>
        internal static ViewFrameList ConvertToItem(ICollection<ViewFrameDto> viewFrames)
        {
            ViewFrameList viewFrameList = new ViewFrameList();
            foreach (var viewFrameDto in viewFrames)
            {
                ViewFrame viewFrame = ConvertToItem(viewFrameDto);
                viewFrameList.Add((int)viewFrame.Id, viewFrame);
            }
            return viewFrameList;
        }
        #endregion

        #region MapItem <-> MapItemDto

        /// <summary>
        /// Private counterpart used by the map frame conversion. It applies the six-way
        /// new-versus-stored split and passes icon and label parameters on every path, converted by
        /// the null-safe overloads below.
        /// </summary>
        private static MapLayoutItemDto ConvertToDto(MapLayoutItem mapItem)
        {
            MapLayoutItemDto mapLayoutItemDto = null;
            if (mapItem.IsNewDatabaseModel())
            {
                if (mapItem.ViewFrame == null)
                {
                    mapLayoutItemDto = new MapLayoutItemDto(mapItem.PosX, mapItem.PosY, mapItem.LayoutIndex, ConvertToDto(mapItem.IconParameters), ConvertToDto(mapItem.LabelParameters));
                }
                else
                {
                    if (mapItem.ViewFrame.IsNewDatabaseModel())
                    {
                        mapLayoutItemDto = new MapLayoutItemDto(ConvertToDto(mapItem.ViewFrame), mapItem.PosX, mapItem.PosY, mapItem.LayoutIndex, ConvertToDto(mapItem.IconParameters), ConvertToDto(mapItem.LabelParameters));
                    }
                    else
                    {
                        mapLayoutItemDto = new MapLayoutItemDto(mapItem.ViewFrame.Id.Value, mapItem.PosX, mapItem.PosY, mapItem.LayoutIndex, ConvertToDto(mapItem.IconParameters), ConvertToDto(mapItem.LabelParameters));
                    }

                }
            }
            else
            {
                // Stored map items put their position and parameters in named arguments next to
                // the item's Id and Version, and add the frame Id when a stored frame is attached.
                if (mapItem.ViewFrame == null)
                {
                    mapLayoutItemDto = new MapLayoutItemDto(mapItem.Id.Value, mapItem.Version.Value, viewIsOwned: mapItem.ViewIsOwned, posX: mapItem.PosX, posY: mapItem.PosY, layoutIndex: mapItem.LayoutIndex, iconParametersDto: ConvertToDto(mapItem.IconParameters), labelParametersDto: ConvertToDto(mapItem.LabelParameters));
                }
                else
                {
                    if (mapItem.ViewFrame.IsNewDatabaseModel())
                    {
                        mapLayoutItemDto = new MapLayoutItemDto(ConvertToDto(mapItem.ViewFrame), mapItem.PosX, mapItem.PosY, mapItem.LayoutIndex, ConvertToDto(mapItem.IconParameters), ConvertToDto(mapItem.LabelParameters));
                    }
                    else
                    {
                        mapLayoutItemDto = new MapLayoutItemDto(mapItem.Id.Value, mapItem.Version.Value, mapItem.ViewFrame.Id.Value, viewIsOwned: mapItem.ViewIsOwned, posX: mapItem.PosX, posY: mapItem.PosY, layoutIndex: mapItem.LayoutIndex, iconParametersDto: ConvertToDto(mapItem.IconParameters), labelParametersDto: ConvertToDto(mapItem.LabelParameters));
                    }
                }
            }

            return mapLayoutItemDto;
        }

        /// <summary>
        /// Only the R, G and B channels of LabelColor are sent, so the alpha channel does not
        /// survive a round trip.
        /// </summary>
        private static LabelParametersDto ConvertToDto(LabelParameters label)
        {
            if (label != null)
            {
            return new LabelParametersDto(label.Id, label.Version, label.Rotation, label.ItalicFont, label.UnderlineFont, label.Name, label.Size, label.LabelColor.R, label.LabelColor.G, label.LabelColor.B);
            }
            return null;
        }

        /// <summary>
        /// Positional arguments must follow the DTO constructor's order, in which
        /// CoverageAreaRotation comes before the three coverage-area color bytes. Reordering them
        /// would silently mix up values of the same type.
        /// </summary>
        private static IconParametersDto ConvertToDto(IconParameters icon)
        {
            if (icon != null)
            {
            return new IconParametersDto(icon.Id, icon.Version, icon.MapIconSize, icon.ShowIconName, ConvertToDto(icon.SelectedNamePosition), icon.IconTemplateKey,
                icon.IconColor.R, icon.IconColor.G, icon.IconColor.B, icon.ShowCoverageArea, icon.CoverageAreaRange,
                icon.CoverageAreaWidth, icon.CoverageAreaRotation, icon.CoverageAreaColor.R, icon.CoverageAreaColor.G, icon.CoverageAreaColor.B);
            }
            return null;
        }

        /// <summary>
        /// Accepts only Bottom and Top. Any other NamePosition value raises the Asserter failure
        /// exception, which also aborts the icon parameter conversion that calls this.
        /// </summary>
        private static NamePositionDto ConvertToDto(NamePosition namePosition)
        {
            switch (namePosition)
            {
                case NamePosition.Bottom:
                    return NamePositionDto.Bottom;
                case NamePosition.Top:
                    return NamePositionDto.Top;
                default:
                    throw Asserter.FailException("{0} not supported: {1}", nameof(NamePosition), namePosition);
            }
        }

        #endregion
        #endregion


    }
}
