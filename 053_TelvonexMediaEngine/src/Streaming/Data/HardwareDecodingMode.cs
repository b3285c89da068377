/*
 * Hardware decoding choice: Off, On, Auto or Custom.
 */
namespace Telvonex.MediaEngine.Streaming.Data
{
    public enum HardwareDecodingMode
    {
        Off,
        On,
        Auto,
        Custom
    }
}
