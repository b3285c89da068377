/*
 * G711 has value zero, so an unset AudioEncoding reads as G711.
 */
namespace Telvonex.Onvif.Media {
    public enum AudioEncoding {
        G711,
        G726,
        Aac
    }
}
