namespace Telvonex.Net
{
    /// <summary>
    /// Explicit values; Unknown is -1 so it stays apart from the real modes.
    /// </summary>
    public enum ApiMode
    {
        Vapix = 0,
        Onvif = 1,
        MediaUriDevice = 2,
        VirtualDevice = 3,
        VapixWop = 4,
        DemoDevice = 5,
        Unknown = -1
    }
}
