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
        Unknown = -1,

        // The names and values the newer client pages use.
        Telvonex = Vapix,
        Demo = DemoDevice,
        OpenApi = 10,
        ImageSource,
        VideoFile,
        Mixed,
        Shelter,
        Uninitialized,
        Edge,
        Laser,
        Vlpr,
        Unsupported,
        MultiSensor,
        Radar,
        Create,
        All,
        ApiV2,
        Legacy,
        Event,
        SiteDesigner,
        Multifunctional
    }
}
