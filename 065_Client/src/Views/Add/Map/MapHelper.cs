/*
 * Static helpers for a map editor: they build an editable map frame from a layout item, tell
 * whether the edited map differs from the saved one, filter frames dropped onto the map, give new
 * map items default icon or label settings, and merge the settings of several selected items into
 * one overview model. IsChanged leans on the private button comparison methods.
 * GetOverviewItemInternal uses the shared icon lists and GetAuxDeviceIcon to decide which icon
 * choices to offer. The only state held is the two read-only icon lists.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Client.Common.UI.Customization;
using Client.Configuration.Rules.ButtonHandling;
using Client.Properties;
using Client.Themes.Svg;
using Client.Views.Add.Map.Private.Overview;
using Client.Views.Data;
using Client.Views.Map;
using Client.Views.Map.Buttons;
using Client.Views.Tab.Navigation;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Views.Add.Map
{
    public static class MapHelper
    {
        /// <summary>
        /// Icon template keys offered for camera items; the first entry is the default that
        /// InitializeMapLayoutItem gives a camera.
        /// </summary>
        public static readonly IReadOnlyList<string> CameraIcons = new List<string> { IconKeys.CameraIconTemplate, IconKeys.CameraPtzIconTemplate, IconKeys.CircleIconTemplate };
        /// <summary>
        /// Keys appended after the product-specific icon when a device item leads the selection in
        /// GetOverviewItemInternal.
        /// </summary>
        public static readonly IReadOnlyList<string> DeviceIcons = new List<string> { DeviceIconKeys.Devices, IconKeys.CircleIconTemplate };

        /// <summary>
        /// With a null item the map gets no id or version, the parent's server id and a unique
        /// default name; with an item, its frame's id, version, server id and name are reused, and
        /// its image is reused only if it is a map frame.
        /// </summary>
        public static MapViewFrame CreateMap(ContainerViewFrame parent, LayoutItem item)
        {
            var map = new MapViewFrame(item?.ViewFrame.Id, item?.ViewFrame.Version, item?.ViewFrame.ServerId ?? parent.ServerId)
            {
                Name = item?.ViewFrame.Name ?? parent.GetUniqueViewFrameName(Resources.Views_New_MapViewFrameName),
                MapImage = (item?.ViewFrame as MapViewFrame)?.MapImage
            };
            // Only an existing map frame has layout items to copy; in every other case the empty
            // map is returned.
            if (!(item?.ViewFrame is MapViewFrame mapViewFrame)) return map;
            // The items are copied through Clone rather than sharing the source frame's instances,
            // and ToList snapshots the collection first.
            map.LayoutItems.AddRange(mapViewFrame.LayoutItems.ToList().Select(i => i.Clone()).Cast<LayoutItem>());
            return map;
        }

        /// <summary>
        /// Checks the differences in order: item count, image file, name, buttons, then per-item
        /// configuration.
        /// </summary>
        public static bool IsChanged(MapViewFrame original, MapViewModel clone, IReadOnlyList<ButtonMapBinding> buttonMapBindings)
        {
            // Keeps only the last path segment for comparison with the stored file name, e.g.
            // "folder/plan.png" gives "plan.png".
            var source = clone.MapImageSource?.ToString(CultureInfo.InvariantCulture).Split('/').LastOrDefault();
            // A source containing ".tmp" skips the file name check; a null source makes the
            // Contains result null, which also skips it.
            if (original.LayoutItems.Count() != clone.ViewFrame.LayoutItems.Count() ||
                source?.Contains(".tmp", StringComparison.Ordinal) == false && original.MapImage?.FileName != source) return true;
            if (original.Name != clone.ViewFrame.Name || AnyButtonsChanged(buttonMapBindings, clone)) return true;

            // With equal counts, any original item that has no clone item with the same
            // configuration means a change; matching is not one-to-one, so two identical originals
            // can both match one clone item.
            return original.LayoutItems.Cast<MapLayoutItem>().Any(o =>
                !clone.ViewFrame.LayoutItems.Cast<MapLayoutItem>().Any(c => c.IsSameConfiguration(o)));
        }

        /// <summary>
        /// Resolves dropped data, either a frame or a navigation item that wraps one, to a frame
        /// that can be placed on the map; folders and data that cannot be resolved give null.
        /// </summary>
        public static ViewFrame GetViewFrame(object data, MapViewModel map, IList<ViewFrame> alreadyAdded)
        {
            var frame = data as ViewFrame ?? (data as NavigationItem)?.ViewFrame;
            if (frame == null || frame is FolderViewFrame) return null;

            // A frame not yet on the map is returned for adding; layout items without a frame
            // never count as a match.
            if (map.ViewFrame.LayoutItems.All(l => l.ViewFrame?.IsSameViewFrame(frame) != true))
                return frame;

            // A frame already on the map is collected in alreadyAdded for the caller, and null is
            // returned.
            alreadyAdded.Add(frame);
            return null;
        }

        /// <summary>
        /// Fills in default display settings by frame type and leaves existing parameters
        /// untouched; a null frame matches no case, so nothing changes.
        /// </summary>
        public static void InitializeMapLayoutItem(MapLayoutItem layoutItem)
        {
            switch (layoutItem.ViewFrame)
            {
                case CameraViewFrame:
                    if (layoutItem.IconParameters != null) break;
                    layoutItem.IconParameters = IconParameters.DefaultIconParameters;
                    // Cameras start with the first camera icon template.
                    layoutItem.IconParameters.IconTemplateKey = CameraIcons.FirstOrDefault();
                    break;
                case DeviceViewFrame deviceItem:
                    if (layoutItem.IconParameters != null) break;
                    layoutItem.IconParameters = IconParameters.DefaultIconParameters;
                    // Devices get an icon chosen from their product type, e.g. a radar gets the
                    // radar icon.
                    layoutItem.IconParameters.IconTemplateKey = GetAuxDeviceIcon(deviceItem.Device.ProductType);
                    break;
                // Labels get label settings instead of icon settings.
                case LabelViewFrame:
                    if (layoutItem.LabelParameters != null) break;
                    layoutItem.LabelParameters = LabelParameters.DefaultLabelParameters;
                    break;
                case WebpageViewFrame webpageItem:
                    // Component web views get icon defaults with names allowed up to four lines;
                    // other web pages get the plain defaults.
                    if (webpageItem.IsComponentWebView)
                    {
                        if (layoutItem.IconParameters != null) break;
                        layoutItem.IconParameters = IconParameters.DefaultIconParameters;
                        layoutItem.IconParameters.MaxNameLines = 4;
                    }
                    else
                    {
                        if (layoutItem.IconParameters == null) layoutItem.IconParameters = IconParameters.DefaultIconParameters;
                    }
                    break;
                // Any other frame type gets default icon settings.
                case not null:
                    if (layoutItem.IconParameters == null) layoutItem.IconParameters = IconParameters.DefaultIconParameters;
                    break;
            }
        }

        /// <summary>
        /// The base clone comes from the first label item, or else the first item. Label settings
        /// are copied from the first label item and icon settings from the first icon item, and the
        /// flags decide which editors the overview shows.
        /// </summary>
        public static OverviewItemViewModel GetOverviewItemInternal(ICustomizationClientSettings customizationClientSettings, IEnumerable<MapItemViewBase> mapItems)
        {
            // Deferred query: every later Any, Where, First or Count re-runs this projection.
            var icons = mapItems.Select(n => n.LayoutItem as MapLayoutItem);

            // An empty selection gives an overview with no item.
            if (!icons.Any()) return new OverviewItemViewModel(customizationClientSettings, null);

            var iconCollection = icons.Where(i => i.IconParameters != null);
            var labelCollection = icons.Where(i => i.LabelParameters != null);

            var availableIcons = new List<string>();

            var clone = (labelCollection.Any()
                ? labelCollection.First().Clone()
                : icons.First().Clone()) as MapLayoutItem;

            if (labelCollection.Any())
            {
                var labelItem = labelCollection.First();
                // A new LabelParameters copies the first label's values, so the clone does not
                // share that parameter object.
                clone!.LabelParameters = new LabelParameters
                {
                    ItalicFont = labelItem.LabelParameters.ItalicFont,
                    LabelColor = labelItem.LabelParameters.LabelColor,
                    Rotation = labelItem.LabelParameters.Rotation,
                    LabelSize = labelItem.LabelParameters.LabelSize,
                    UnderlineFont = labelItem.LabelParameters.UnderlineFont
                };
            }

            if (iconCollection.Any())
            {
                var firstIconItem = iconCollection.First();
                // Direction and coverage settings come from the first camera, device or component
                // web view item; if there is none, the MapItemDefaultValues defaults apply, and
                // the default coverage colour is built from the default R, G and B values.
                var firstMapLayoutItem = iconCollection.FirstOrDefault(i => i.ViewFrame is CameraViewFrame or DeviceViewFrame or WebpageViewFrame { IsComponentWebView: true });

                clone.IconParameters = new IconParameters
                {
                    IconTemplateKey = firstIconItem.IconParameters.IconTemplateKey,
                    MapIconSize = firstIconItem.IconParameters.MapIconSize,
                    ShowIconName = firstIconItem.IconParameters.ShowIconName,
                    IconColor = firstIconItem.IconParameters.IconColor,
                    SelectedNamePosition = firstIconItem.IconParameters.SelectedNamePosition,
                    ShowDirectionArrow = firstMapLayoutItem?.IconParameters?.ShowDirectionArrow ?? MapItemDefaultValues.DefaultShowDirectionArrow,
                    ShowCoverageArea = firstMapLayoutItem?.IconParameters?.ShowCoverageArea ?? MapItemDefaultValues.DefaultShowCoverageArea,
                    CoverageAreaRange = firstMapLayoutItem?.IconParameters?.CoverageAreaRange ?? MapItemDefaultValues.DefaultFovRange,
                    MaxNameLines = firstIconItem.IconParameters.MaxNameLines,
                    CoverageAreaWidth = firstMapLayoutItem?.IconParameters?.CoverageAreaWidth ?? MapItemDefaultValues.DefaultFovWidth,
                    CoverageAreaRotation = firstMapLayoutItem?.IconParameters?.CoverageAreaRotation ?? MapItemDefaultValues.DefaultFovRotation,
                    CoverageAreaFlashOnActivity = firstMapLayoutItem?.IconParameters?.CoverageAreaFlashOnActivity ?? MapItemDefaultValues.DefaultCoverageAreaFlashOnActivity,
                    CoverageAreaColor = firstMapLayoutItem?.IconParameters?.CoverageAreaColor ?? Color.FromRgb(
                        MapItemDefaultValues.DefaultFovColorR,
                        MapItemDefaultValues.DefaultFovColorG,
                        MapItemDefaultValues.DefaultFovColorB),
                    ShowRecordingIndicators = firstIconItem.IconParameters.ShowRecordingIndicators,
                    ShowVideoRecordingIndicator = firstIconItem.IconParameters.ShowVideoRecordingIndicator,
                    ShowMotionRecordingIndicator = firstIconItem.IconParameters.ShowMotionRecordingIndicator,
                    ShowObjectDetectionRecordingIndicator = firstIconItem.IconParameters.ShowObjectDetectionRecordingIndicator,
                    ShowActionRuleRecordingIndicator = firstIconItem.IconParameters.ShowActionRuleRecordingIndicator,
                    SmallRecordingIndicators = firstIconItem.IconParameters.SmallRecordingIndicators
                };

                // Only the first icon item decides the choices: a camera offers the camera icons,
                // a device offers its product icon followed by the generic device icons, and any
                // other type offers none.
                switch (firstIconItem.ViewFrame)
                {

                    case CameraViewFrame:
                        availableIcons.AddRange(CameraIcons);
                        break;
                    case DeviceViewFrame device:
                        availableIcons.Add(GetAuxDeviceIcon(device.Device.ProductType));
                        availableIcons.AddRange(DeviceIcons);
                        break;
                }

            }
            // ShowIcons needs every icon item to be a camera, or every one to be a device; the
            // sliders need exactly one camera, device or component web view, while the coverage
            // flags need at least one; label name editing needs exactly one label item. With no
            // icon items, All returns true, so ShowIcons and ShowRecordingIndicatorOptions are
            // true.
            var overviewItem = new OverviewItemViewModel(customizationClientSettings, clone)
            {
                ShowIcons = iconCollection.All(i => i.ViewFrame is CameraViewFrame) ||
                            iconCollection.All(i => i.ViewFrame is DeviceViewFrame),
                ShowCoverageAndDirectionArrow = iconCollection.Any(i => i.ViewFrame is CameraViewFrame or DeviceViewFrame or WebpageViewFrame { IsComponentWebView: true }),
                ShowCoverageAndDirectionArrowSliders = iconCollection.Count(i => i.ViewFrame is CameraViewFrame or DeviceViewFrame or WebpageViewFrame { IsComponentWebView: true }) == 1,
                ShowCoverageMultiOptions = iconCollection.Any(i => i.ViewFrame is CameraViewFrame or DeviceViewFrame or WebpageViewFrame { IsComponentWebView: true }),
                ShowRecordingIndicatorOptions = iconCollection.All(i => i.ViewFrame is CameraViewFrame),
                ShowLabelName = labelCollection.Count() == 1,
            };
            // The icon list built above replaces any icons already held in Icons.
            overviewItem.Icons.Clear();
            overviewItem.Icons.AddRange(availableIcons);
            return overviewItem;
        }

        /// <summary>
        /// Several types share a key, e.g. IO modules and audio modules both get the IO/audio
        /// module icon, and any unlisted type gets the camera icon.
        /// </summary>
        public static string GetAuxDeviceIcon(ProductType productType)
        {
            return productType switch
            {
                ProductType.CameraVideoEncoder or ProductType.MultiSensorVideoEncoder => DeviceIconKeys.Encoder,
                ProductType.NetworkIomodule => DeviceIconKeys.NetworkIOAudioModule,
                ProductType.NetworkDoorController => DeviceIconKeys.NetworkDoorController,
                ProductType.NetworkSpeaker => DeviceIconKeys.NetworkSpeaker,
                ProductType.NetworkSwitch => DeviceIconKeys.NetworkSwitch,
                ProductType.RadarNonPtz or ProductType.RadarPtz => DeviceIconKeys.Radar,
                ProductType.NetworkDecoder or ProductType.VideoDecoder => DeviceIconKeys.Decoder,
                ProductType.Recorder => DeviceIconKeys.Recorder,
                ProductType.SirenAndLight => DeviceIconKeys.SirenAndLight,
                ProductType.AudioModule => DeviceIconKeys.NetworkIOAudioModule,
                _ => DeviceIconKeys.Camera
            };
        }
        /// <summary>
        /// Buttons count as changed when the counts differ, when a saved binding has no view model
        /// with its configuration id, or when a matched button has moved.
        /// </summary>
        private static bool AnyButtonsChanged(IReadOnlyList<ButtonMapBinding> buttonBindings,
            MapViewModel mapViewModel)
        {
            IList<ButtonMapItemViewModel> existingButtonMapBindings = mapViewModel.Buttons.ToList();
            if (existingButtonMapBindings.Count != buttonBindings.Count)
            {
                return true;
            }

            foreach (var buttonBinding in buttonBindings)
            {
                var buttonMapItemViewModel = existingButtonMapBindings.FirstOrDefault(b =>
                    b.Configuration.Id == buttonBinding.ButtonConfigurationId);
                if (buttonMapItemViewModel == null || IsButtonMoved(buttonMapItemViewModel, buttonBinding))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Positions within 0.0001 on both axes count as unmoved, e.g. 10.00005 against 10.0 is the
        /// same place, while 10.001 against 10.0 is a move.
        /// </summary>
        private static bool IsButtonMoved(ButtonMapItemViewModel buttonMapItemViewModel, ButtonMapBinding buttonMapBinding)
        {
            return Math.Abs(buttonMapBinding.PosX - buttonMapItemViewModel.PosX) > 0.0001 ||
                   Math.Abs(buttonMapBinding.PosY - buttonMapItemViewModel.PosY) > 0.0001;
        }

        /// <summary>
        /// True only for a web page frame shown as a component web view.
        /// </summary>
        private static bool IsComponentWebViewFrame(ViewFrame viewFrame)
        {
            return viewFrame is WebpageViewFrame webpageViewFrame && webpageViewFrame.IsComponentWebView;
        }
    }
}
