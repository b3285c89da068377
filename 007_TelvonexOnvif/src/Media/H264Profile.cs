/*
 * Four members numbered 0 to 3; unset fields read as Baseline.
 */
namespace Telvonex.Onvif.Media {
    public enum H264Profile {
        Baseline,
        Main,
        Extended,
        High
    }
}
