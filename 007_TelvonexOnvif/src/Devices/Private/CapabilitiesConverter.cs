/*
 * Turns a GetCapabilities result into a ServiceInformation holding one relative URL per service
 * category. Each category present in the result contributes the path of its XAddr, and an absent
 * category leaves its URL null. Only the path is kept: scheme, host and port are dropped.
 */
using System;
using Telvonex.Onvif.Api;

namespace Telvonex.Onvif.Devices.Private
{
    internal class CapabilitiesConverter
    {
        public static ServiceInformation ToServiceInformation(Capabilities deviceCapabilities)
        {
            Uri mediaUrl = null;
            Uri analyticsUrl = null;
            Uri deviceUrl = null;
            Uri eventsUrl = null;
            Uri imagingUrl = null;
            Uri ptzUrl = null;

            if (deviceCapabilities.Media != null)
            {
                mediaUrl = GetRelativeUrl(deviceCapabilities.Media.XAddr);
            }
            if (deviceCapabilities.Analytics != null)
            {
                analyticsUrl = GetRelativeUrl(deviceCapabilities.Analytics.XAddr);
            }
            if (deviceCapabilities.Device != null)
            {
                deviceUrl = GetRelativeUrl(deviceCapabilities.Device.XAddr);
            }
            if (deviceCapabilities.Events != null)
            {
                eventsUrl = GetRelativeUrl(deviceCapabilities.Events.XAddr);
            }
            if (deviceCapabilities.Imaging != null)
            {
                imagingUrl = GetRelativeUrl(deviceCapabilities.Imaging.XAddr);
            }
            if (deviceCapabilities.PTZ != null)
            {
                ptzUrl = GetRelativeUrl(deviceCapabilities.PTZ.XAddr);
            }

            return new ServiceInformation(mediaUrl, analyticsUrl, deviceUrl, eventsUrl, imagingUrl, ptzUrl);
        }

        private static Uri GetRelativeUrl(string address)
        {
            // Example: an XAddr whose path is /onvif/media_service yields the relative URI
            // /onvif/media_service, with scheme, host, port and query removed. A relative or
            // malformed XAddr makes the Uri constructor throw UriFormatException, and a null one
            // throws ArgumentNullException.
            Uri uri = new Uri(address);
            return new Uri(uri.LocalPath, UriKind.Relative);
        }
    }
}
