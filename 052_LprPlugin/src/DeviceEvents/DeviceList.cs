/*
 * One device list entry; ExternalDataService reads its DeviceId and Name.
 */
namespace Lpr.Plugin.DeviceEvents
{
    public class DeviceList
    {
        public DeviceId DeviceId { get; set; }
        public string Name { get; set; }
    }
}
