/*
 * Turns the client's in-memory view frames into the DTOs of the Windows client API, with one
 * builder per frame kind. The public Convert picks a builder by the frame's runtime type, then
 * copies the three access flags onto whatever that builder returns. Builders for frames with
 * layout items map each item to an item DTO that names its target view by server and id. For grid,
 * sequence, hotspot and map items, a nested frame that has no id yet is also embedded in full by
 * calling Convert again, so a whole tree of such frames goes out in one DTO. Private Convert
 * overloads flatten map label and icon settings into plain values.
 */
using Telvonex.Core.Contracts;
using CA.Core.Views;
using Client.Views;
using Client.Views.Data;
using Client.Views.Map;
using System.Linq;
using WindowsClientApi.Common;
using WindowsClientApi.Services.Views.Layout;
using WindowsClientApi.Services.Views.ViewFrame;
using NamePosition = Client.Views.Map.NamePosition;

namespace Client.Common.Cache.Views;

public static class DtoConverter
{
    /// <summary>
    /// Returns null both for a null frame and for a frame type not listed below, because null
    /// matches no type pattern and falls to the discard arm; callers get no exception in either
    /// case.
    /// </summary>
    public static ViewFrameDto Convert(ViewFrame frame)
    {
        ViewFrameDto result = frame switch
        {
            CameraViewFrame cameraViewFrame => ToCameraViewFrameDto(cameraViewFrame),
            DeviceViewFrame deviceViewFrame => ToDeviceViewFrameDto(deviceViewFrame),
            LabelViewFrame labelViewFrame => ToLabelViewFrameDto(labelViewFrame),
            FolderViewFrame folderViewFrame => ToFolderViewFrameDto(folderViewFrame),
            GridViewFrame gridViewFrame => ToGridViewFrameDto(gridViewFrame),
            WebpageViewFrame webpageViewFrame => ToWebpageViewFrameDto(webpageViewFrame),
            HotspotViewFrame hotspotViewFrame => ToHotspotViewFrameDto(hotspotViewFrame),
            SequenceViewFrame sequenceViewFrame => ToSequenceViewFrameDto(sequenceViewFrame),
            MapViewFrame mapViewFrame => ToMapViewFrameDto(mapViewFrame),
            _ => null
        };

        if (result == null)
        {
            return null;
        }

        // The access flags are set here once rather than in each builder, so any builder added to
        // the switch gets them too; they are set only on a non-null result.
        result.HasEditAccess = frame.HasEditAccess;
        result.HasMoveAccess = frame.HasMoveAccess;
        result.HasRemoveAccess = frame.HasRemoveAccess;

        return result;
    }

    private static FolderViewFrameDto ToFolderViewFrameDto(FolderViewFrame frame)
    {
        // A folder item takes its target's server and id from the loaded ViewFrame when there is
        // one, and otherwise from the stored ViewServerId and ViewFrameId. For example, an item
        // whose ViewFrame is null but whose ViewFrameId is 7 sends 7; the id also falls back when
        // a loaded ViewFrame has a null Id. Unlike the other item kinds, folder items never carry
        // ViewFrameToCreateOrUpdate. The fifth argument is true only when the folder is a
        // RootViewFrame.
        return new FolderViewFrameDto(
            frame.ServerId,
            frame.Id,
            frame.Version,
            frame.Name,
            frame is RootViewFrame,
            frame.LayoutItems
            .Select(i => new FolderLayoutItemDto(
                i.ServerId,
                i.Id,
                i.Version,
                i.ViewFrame?.ServerId ?? i.ViewServerId,
                i.ViewFrame?.Id ?? i.ViewFrameId,
                i.LayoutIndex,
                i.ForcedQuality,
                ViewTypeConverter.Convert(i.ViewFrame)))
            .ToList());
    }

    private static GridViewFrameDto ToGridViewFrameDto(GridViewFrame frame)
    {
        // Cast throws InvalidCastException if any layout item is not a GridLayoutItem, so the list
        // must hold only grid items; the hotspot, sequence and map builders have the same rule for
        // their own item types.
        return new GridViewFrameDto(
            frame.ServerId,
            frame.Id,
            frame.Version,
            frame.Name,
            frame.Width,
            frame.Height,
            frame.LayoutItems
            .Cast<GridLayoutItem>()
            .Select(i => ToGridLayoutItemDto(i))
            .ToList());
    }

    private static GridLayoutItemDto ToGridLayoutItemDto(GridLayoutItem i)
    {
        // Only a nested frame with a null Id is converted in full, recursively through Convert; a
        // frame that already has an Id is sent by reference only, through the server and id fields
        // below.
        ViewFrameDto viewFrameToCreateOrUpdate = i.ViewFrame != null && i.ViewFrame.Id == null ? Convert(i.ViewFrame) : null;

        GridLayoutItemDto dto = new(
            i.ServerId,
            i.Id,
            i.Version,
            i.ViewFrame?.ServerId ?? i.ViewServerId,
            i.ViewFrame?.Id ?? i.ViewFrameId,
            i.LayoutIndex,
            i.Row,
            i.Column,
            i.Width,
            i.Height,
            i.PresetName,
            i.ForcedQuality,
            ViewTypeConverter.Convert(i.ViewFrame))
        {
            ViewFrameToCreateOrUpdate = viewFrameToCreateOrUpdate
        };

        return dto;
    }

    private static CameraViewFrameDto ToCameraViewFrameDto(CameraViewFrame frame)
    {
        // Requires Camera to be set; its Id is cast to int for the IdDto and paired with the
        // camera's server.
        return new CameraViewFrameDto(
            frame.ServerId,
            frame.Id,
            frame.Version,
            frame.Name,
            new IdDto(frame.Camera.ServerId, (int)frame.Camera.Id));
    }

    private static DeviceViewFrameDto ToDeviceViewFrameDto(DeviceViewFrame frame)
    {
        // Same shape as the camera builder, but built from the device's server and id.
        return new DeviceViewFrameDto(
            frame.ServerId,
            frame.Id,
            frame.Version,
            frame.Name,
            new IdDto(frame.Device.ServerId, (int)frame.Device.Id));
    }

    private static LabelViewFrameDto ToLabelViewFrameDto(LabelViewFrame frame)
    {
        return new LabelViewFrameDto(
            frame.ServerId,
            frame.Id,
            frame.Version,
            frame.Name);
    }

    private static WebpageViewFrameDto ToWebpageViewFrameDto(WebpageViewFrame frame)
    {
        // The DTO carries the URI written to the validator's out parameter rather than frame.Uri
        // itself.
        WebViewUriValidator.Validate(frame.Uri, out var validateUri);
        return new WebpageViewFrameDto(
            frame.ServerId,
            frame.Id,
            frame.Version,
            frame.Name,
            validateUri,
            frame.WebPageId);
    }

    private static HotspotViewFrameDto ToHotspotViewFrameDto(HotspotViewFrame frame)
    {
        // Besides the items, the hotspot settings (dynamic mode, cell count limits, countdown,
        // audio muting and navigation options) are copied unchanged.
        return new HotspotViewFrameDto(
            frame.ServerId,
            frame.Id,
            frame.Version,
            frame.Name,
            frame.LayoutItems
            .Cast<HotspotLayoutItem>()
            .Select(i => ToHotspotLayoutItemDto(i))
            .ToList(),
            frame.IsDynamicHotspot,
            frame.MinimumCellCount,
            frame.MaximumCellCount,
            frame.CountdownRemoveView,
            frame.CountdownVisibility,
            frame.MuteIncomingAudio,
            frame.AllowManualClickNavigation,
            frame.AllowHotkeyNavigation);
    }

    private static SequenceViewFrameDto ToSequenceViewFrameDto(SequenceViewFrame frame)
    {
        return new SequenceViewFrameDto(
            frame.ServerId,
            frame.Id,
            frame.Version,
            frame.Name,
            frame.LayoutItems
            .Cast<SequenceLayoutItem>()
            .Select(i => ToSequenceLayoutItemDto(i))
            .ToList());
    }

    private static SequenceLayoutItemDto ToSequenceLayoutItemDto(SequenceLayoutItem i)
    {
        // Sequence items follow the grid rule, so a nested frame is embedded only while its Id is
        // null; DwellTime, PresetName and PresetToken are passed through as they are.
        ViewFrameDto viewFrameToCreateOrUpdate = i.ViewFrame != null && i.ViewFrame.Id == null ? Convert(i.ViewFrame) : null;

        SequenceLayoutItemDto dto = new(
            i.ServerId,
            i.Id,
            i.Version,
            i.ViewFrame?.ServerId ?? i.ViewServerId,
            i.ViewFrame?.Id ?? i.ViewFrameId,
            i.LayoutIndex,
            i.DwellTime,
            i.PresetName,
            i.PresetToken,
            i.ForcedQuality,
            ViewTypeConverter.Convert(i.ViewFrame))
        {
            ViewFrameToCreateOrUpdate = viewFrameToCreateOrUpdate
        };

        return dto;
    }



    private static HotspotLayoutItemDto ToHotspotLayoutItemDto(HotspotLayoutItem i)
    {
        // Hotspot items embed a nested frame under the same null-Id rule and carry no position or
        // preset data, only the index and forced quality.
        ViewFrameDto viewFrameToCreateOrUpdate = i.ViewFrame != null && i.ViewFrame.Id == null ? Convert(i.ViewFrame) : null;

        HotspotLayoutItemDto dto = new(
            i.ServerId,
            i.Id,
            i.Version,
            i.ViewFrame?.ServerId ?? i.ViewServerId,
            i.ViewFrame?.Id ?? i.ViewFrameId,
            i.LayoutIndex,
            i.ForcedQuality,
            ViewTypeConverter.Convert(i.ViewFrame))
        {
            ViewFrameToCreateOrUpdate = viewFrameToCreateOrUpdate
        };

        return dto;
    }

    private static MapViewFrameDto ToMapViewFrameDto(MapViewFrame frame)
    {
        // With no MapImage, both the file name and the checksum sent are null.
        return new MapViewFrameDto(
            frame.ServerId,
            frame.Id,
            frame.Version,
            frame.Name,
            frame.MapImage?.FileName,
            frame.MapImage?.Checksum,
            frame.LayoutItems
            .Cast<MapLayoutItem>()
            .Select(i => ToMapLayoutItemDto(i))
            .ToList());
    }

    private static MapLayoutItemDto ToMapLayoutItemDto(MapLayoutItem i)
    {
        // Map items widen the embedding rule: a LabelViewFrame is converted in full even when it
        // already has an Id, while other nested frames are embedded only when their Id is null.
        ViewFrameDto viewFrameToCreateOrUpdate = i.ViewFrame != null && (i.ViewFrame.Id == null || i.ViewFrame is LabelViewFrame)
            ? Convert(i.ViewFrame)
            : null;

        // The two inner Convert calls resolve by argument type to the private icon and label
        // overloads, each of which returns null for a null input.
        MapLayoutItemDto dto = new(
            i.ServerId,
            i.Id,
            i.Version,
            i.ViewFrame?.ServerId ?? i.ViewServerId,
            i.ViewFrame?.Id ?? i.ViewFrameId,
            i.LayoutIndex,
            i.PosX,
            i.PosY,
            Convert(i.IconParameters),
            Convert(i.LabelParameters),
            i.ForcedQuality,
            ViewTypeConverter.Convert(i.ViewFrame))
        {
            ViewFrameToCreateOrUpdate = viewFrameToCreateOrUpdate
        };
        return dto;
    }


    private static LabelParametersDto Convert(LabelParameters label)
    {
        // Null settings give a null DTO; otherwise the label colour is split into its R, G and B
        // components, so LabelColor must be readable whenever label is not null.
        return label == null ? null : new(
            label.Rotation,
            label.ItalicFont,
            label.UnderlineFont,
            label.LabelSize,
            label.LabelColor.R,
            label.LabelColor.G,
            label.LabelColor.B);
    }

    private static IconParametersDto Convert(IconParameters icon)
    {
        // The icon colour and the coverage area colour are each flattened into three R, G, B
        // arguments. The name position goes through the NamePosition overload below, which can
        // throw.
        return icon == null ? null : new(
            icon.MapIconSize,
            icon.ShowIconName,
            Convert(icon.SelectedNamePosition),
            icon.IconTemplateKey,
            icon.IconColor.R,
            icon.IconColor.G,
            icon.IconColor.B,
            icon.ShowCoverageArea,
            icon.MaxNameLines,
            icon.CoverageAreaRange,
            icon.CoverageAreaWidth,
            icon.CoverageAreaRotation,
            icon.CoverageAreaFlashOnActivity,
            icon.CoverageAreaColor.R,
            icon.CoverageAreaColor.G,
            icon.CoverageAreaColor.B,
            icon.ShowRecordingIndicators,
            icon.ShowVideoRecordingIndicator,
            icon.ShowMotionRecordingIndicator,
            icon.ShowObjectDetectionRecordingIndicator,
            icon.ShowActionRuleRecordingIndicator,
            icon.SmallRecordingIndicators,
            icon.ShowDirectionArrow);
    }

    /// <summary>
    /// Maps the map's NamePosition (the alias declared at the top of the file) to the API enum of
    /// the same name; only Bottom and Top have a counterpart.
    /// </summary>
    private static WindowsClientApi.Services.Views.Layout.NamePosition Convert(NamePosition namePosition)
    {
        switch (namePosition)
        {
            case NamePosition.Bottom:
                return WindowsClientApi.Services.Views.Layout.NamePosition.Bottom;
            case NamePosition.Top:
                return WindowsClientApi.Services.Views.Layout.NamePosition.Top;

            // Any other value fails through Asserter.FailException, and that failure surfaces from
            // the icon conversion and so from the whole map frame conversion.
            default:
                throw Asserter.FailException($"{nameof(NamePosition)} not supported: {namePosition}");
        }
    }
}
