/*
 * Downloads a device's XML description keyed by unique service name, and can drop the stored
 * download for that name.
 */
using System.Threading.Tasks;
using System.Xml.Linq;

namespace Telvonex.Net.Ssdp.Private.Client.Presence
{
    interface ICachedDeviceDescriptionDownloader
    {
        Task<XDocument> DownloadDescriptionAsync(
            string uniqueServiceName,
            SsdpConnectionDataHandler connectionDataHandler);

        void RemoveDownloadedDescription(string uniqueServiceName);
    }
}
