/*
 * View model for a status map item, which holds the item's composite status and tooltip. It
 * derives the item's telemetry name and icon template key from the layout item's view type. Both
 * derived properties are recomputed on each read, so they follow the current LayoutItem.ViewType.
 */
using System;
using Client.Management.Common;
using Client.Themes.Svg;
using Client.Views.Data;
using WindowsClientApi.Common;
using WindowsClientApi.Services.Views.Layout;
using Resources = Client.Properties.Resources;

namespace Client.Views.Map.Status
{
    public class StatusMapItemViewModel : MapItemViewBase
    {
        public StatusMapItemViewModel(LayoutItem layoutItem, ViewBase parent, Guid tabId) : base(layoutItem, parent, tabId)
        {
        }

        /// <summary>
        /// Current combined status of the item, stored through the base class's Get/Set property
        /// storage.
        /// </summary>
        public CompositeStatus CompositeStatus
        {
            get => Get<CompositeStatus>();
            set => Set(value);
        }

        public string ToolTip
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// Any view type not listed, such as a new enum value, reports the Unknown telemetry name.
        /// </summary>
        public override string TelemetryName
        {
            get
            {
                return LayoutItem.ViewType switch
                {
                    ViewType.Camera => Client.Common.Telemetering.UserInteractionTelemetryResources.Camera,
                    ViewType.Device => Client.Common.Telemetering.UserInteractionTelemetryResources.Device,
                    ViewType.Split => Client.Common.Telemetering.UserInteractionTelemetryResources.SplitView,
                    ViewType.Label => Client.Common.Telemetering.UserInteractionTelemetryResources.Label,
                    ViewType.Map => Client.Common.Telemetering.UserInteractionTelemetryResources.Map,
                    ViewType.Sequence => Client.Common.Telemetering.UserInteractionTelemetryResources.Sequence,
                    ViewType.WebView => Client.Common.Telemetering.UserInteractionTelemetryResources.WebPage,
                    _ => Client.Common.Telemetering.UserInteractionTelemetryResources.Unknown
                };
            }
        }

        /// <summary>
        /// Label has no icon case here, even though it has a telemetry name above, so a label and
        /// any unlisted type both fall back to the camera icon template.
        /// </summary>
        public string IconTemplateKey
        {
            get
            {
                return LayoutItem.ViewType switch
                {
                    ViewType.Camera => DeviceIconKeys.Camera,
                    ViewType.Device => DeviceIconKeys.Devices,
                    ViewType.Split => IconKeys.SplitIconTemplate,
                    ViewType.Map => IconKeys.MapIconTemplate,
                    ViewType.Sequence => IconKeys.SequenceIconTemplate,
                    ViewType.WebView => IconKeys.WebViewIconTemplate,
                    _ => IconKeys.CameraIconTemplate,
                };
            }
        }
    }
}
