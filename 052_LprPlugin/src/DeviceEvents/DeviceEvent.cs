/*
 * One long-poll event: a name used for routing and a string payload.
 */
namespace Lpr.Plugin.DeviceEvents
{
    public class DeviceEvent
    {
        public string EventName { get; set; }
        public string EventJsonData { get; set; }
    }
}
