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
        // The device's own, newest API (what auxiliary devices are always addressed with).
        Latest = Vapix,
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
        Multifunctional,

        // Values the older add-devices wizard (Client.Discovery) reads.
        Api2012,
        Api2019,
        Limited,
        ViewerAPI,

        // Names the HTTPS configuration dialog reads: the device's own web API (HTTPS capable), a device on
        // both its own API and ONVIF, and a first-generation app-platform device (always plain HTTP).
        WebApi = Vapix,
        Hybrid = Mixed,
        ACAP1 = ViewerAPI + 1
    }
}
