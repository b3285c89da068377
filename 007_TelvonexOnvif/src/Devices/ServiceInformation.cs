/*
 * Holds one relative URL per device service category, as CapabilitiesConverter builds it from a
 * GetCapabilities result. A null URL marks a category the capabilities left out. Each URL carries
 * only a path, so a device base URL is needed to form a full address.
 */
using System;

namespace Telvonex.Onvif.Devices
{
    internal class ServiceInformation
    {
        public ServiceInformation(Uri relativeMediaUrl, Uri relativeAnalyticsUrl, Uri relativeDeviceUrl, Uri relativeEventsUrl, Uri relativeImagingUrl, Uri relativePtzUrl)
        {
            RelativeMediaUrl = relativeMediaUrl;
            RelativeAnalyticsUrl = relativeAnalyticsUrl;
            RelativeDeviceUrl = relativeDeviceUrl;
            RelativeEventsUrl = relativeEventsUrl;
            RelativeImagingUrl = relativeImagingUrl;
            RelativePtzUrl = relativePtzUrl;
        }

        public Uri RelativeMediaUrl { get; }
        public Uri RelativeAnalyticsUrl { get; }
        public Uri RelativeDeviceUrl { get; }
        public Uri RelativeEventsUrl { get; }
        public Uri RelativeImagingUrl { get; }
        public Uri RelativePtzUrl { get; }
    }
}
