/*
 * Wraps a device id string; matching uses the part before '_'.
 */
namespace Lpr.Plugin.DeviceEvents
{
    public class DeviceId
    {
        public string Id { get; set; }
    }
}
