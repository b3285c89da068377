/*
 * Supplies the fixed catalogue of device requests a user can pick when collecting data. Each entry
 * pairs a localized display name with a relative request path, the file extension for saved
 * results, a transfer mode and the API modes it applies to. Get returns the same sorted list on
 * every call.
 */
using System.Collections.Generic;
using System.Linq;

using Client.Properties;

using WindowsClientApi.DeviceHandling.CollectData;

namespace Client.Management.CollectData.Private
{
    /// <summary>
    /// Default collect data items
    /// </summary>
    internal class CollectDataPresets : ICollectDeviceDataPresets
    {
        /// <summary>
        /// Built once, when the type is first used, so the localized names are read in the culture
        /// current at that moment and are never reloaded or re-sorted afterwards. OrderBy is
        /// stable, so the two entries that share the time-and-date name keep their declared order:
        /// date.cgi for Vapix first, then time.cgi for VapixWop, which is the only entry using Utf8
        /// mode. Entries flagged Vapix | VapixWop apply to devices in either mode, and the rest
        /// apply only to Vapix.
        /// </summary>
        private static readonly IReadOnlyList<CollectDataItem> Items = new List<CollectDataItem>
        {
            new CollectDataItem(Resources.CollectDataPresets_Items_Parameter_list, "telvonex-cgi/param.cgi?action=list", ".txt", CollectDataMode.Binary, CollectDataSupport.Vapix),
            new CollectDataItem(Resources.CollectDataPresets_Items_Network_trace__30s_, "telvonex-cgi/debug/debug.tgz?cmd=pcapdump&duration=30", ".pcap", CollectDataMode.Binary, CollectDataSupport.Vapix | CollectDataSupport.VapixWop),
            new CollectDataItem(Resources.CollectDataPresets_Items_System_log, "telvonex-cgi/systemlog.cgi", ".txt", CollectDataMode.Binary, CollectDataSupport.Vapix | CollectDataSupport.VapixWop),
            new CollectDataItem(Resources.CollectDataPresets_Items_Access_log, "telvonex-cgi/accesslog.cgi", ".txt", CollectDataMode.Binary, CollectDataSupport.Vapix | CollectDataSupport.VapixWop),
            new CollectDataItem(Resources.CollectDataPresets_Items_Server_report, "telvonex-cgi/serverreport.cgi", ".txt", CollectDataMode.Binary, CollectDataSupport.Vapix | CollectDataSupport.VapixWop),
            new CollectDataItem(Resources.CollectDataPresets_Items_Embedded_development_version, "telvonex-cgi/param.cgi?action=list&group=Properties.EmbeddedDevelopment.Version", ".txt", CollectDataMode.Binary, CollectDataSupport.Vapix),
            new CollectDataItem(Resources.CollectDataPresets_Items_I_O_Status, "telvonex-cgi/param.cgi?action=list&group=IOPort.I0", ".txt", CollectDataMode.Binary, CollectDataSupport.Vapix),
            new CollectDataItem(Resources.CollectDataPresets_Items_PTZ_Status, "telvonex-cgi/com/ptz.cgi?info=1&camera=1", ".txt", CollectDataMode.Binary, CollectDataSupport.Vapix),
            new CollectDataItem(Resources.CollectDataPresets_Items_PTZ_Preset_Position, "telvonex-cgi/com/ptz.cgi?query=presetposall", ".txt", CollectDataMode.Binary, CollectDataSupport.Vapix),
            new CollectDataItem(Resources.CollectDataPresets_Items_Installed_applications_list, "telvonex-cgi/applications/list.cgi", ".txt", CollectDataMode.Binary, CollectDataSupport.Vapix | CollectDataSupport.VapixWop),
            new CollectDataItem(Resources.CollectDataPresets_Items_Device_time_and_date, "telvonex-cgi/date.cgi?action=get", ".txt", CollectDataMode.Binary, CollectDataSupport.Vapix),
            new CollectDataItem(Resources.CollectDataPresets_Items_Device_time_and_date, "telvonex-cgi/time.cgi?action=get", ".txt", CollectDataMode.Utf8, CollectDataSupport.VapixWop)
        }.OrderBy(item => item.NiceName).ToList();

        /// <summary>
        /// Gets the presets.
        /// </summary>
        /// <returns></returns>
        public IReadOnlyList<CollectDataItem> Get() => Items;
    }
}
