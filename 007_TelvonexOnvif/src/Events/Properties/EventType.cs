/*
 * Three event value kinds; Integer is zero, the default.
 */
namespace Telvonex.Onvif.Events.Properties {
    public enum EventType {
        Integer,
        String,
        Boolean,
    }
}
