/*
 * Event kinds reported to a blocking policy: announce, leave, download failed and download
 * succeeded.
 */
namespace Telvonex.Net.Ssdp.Private.Client.Presence
{
    enum PolicyEventType
    {
        Announce,
        Leave,
        DownloadFailed,
        DownloadSuccess
    }
}
