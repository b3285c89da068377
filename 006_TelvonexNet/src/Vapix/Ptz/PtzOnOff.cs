/*
 * Two-state switch; On is the zero default value.
 */
namespace Telvonex.Net.Vapix.Ptz
{
    public enum PtzOnOff
    {
        On,
        Off
    }
}
