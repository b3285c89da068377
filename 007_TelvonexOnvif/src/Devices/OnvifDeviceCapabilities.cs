/*
 * Groups the six per-category capability objects of the Api layer into one device-layer object,
 * which ApiConverter.ToOnvifDeviceCapabilities fills straight from a Capabilities value. Unlike
 * the other holders in this namespace, every property has a public setter, so a category can be
 * replaced after construction. Any category may be null, the same case CapabilitiesConverter
 * checks for before reading an address.
 */
using Telvonex.Onvif.Api;

namespace Telvonex.Onvif.Devices
{
    public class OnvifDeviceCapabilities
    {
        public OnvifDeviceCapabilities(
            AnalyticsCapabilities analyticsCapabilities,
            DeviceCapabilities deviceCapabilities,
            EventCapabilities eventCapabilities,
            ImagingCapabilities imagingCapabilities,
            MediaCapabilities mediaCapabilities,
            PTZCapabilities ptzCapabilities)
        {
            AnalyticsCapabilities = analyticsCapabilities;
            DeviceCapabilities = deviceCapabilities;
            EventCapabilities = eventCapabilities;
            ImagingCapabilities = imagingCapabilities;
            MediaCapabilities = mediaCapabilities;
            PTZCapabilities = ptzCapabilities;
        }

        public AnalyticsCapabilities AnalyticsCapabilities { get; set; }
        public DeviceCapabilities DeviceCapabilities { get; set; }
        public EventCapabilities EventCapabilities { get; set; }
        public ImagingCapabilities ImagingCapabilities { get; set; }
        public MediaCapabilities MediaCapabilities { get; set; }
        public PTZCapabilities PTZCapabilities { get; set; }
    }
}
