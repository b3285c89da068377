namespace CA.Core.Firmware
{
    /// <summary>
    /// The kind of device a firmware is for.
    /// </summary>
    public enum DeviceProductType
    {
        Unknown,
        Ptz,
        PanoramicNetworkCamera,
        ThermalCamera,
        NetworkCamera,
        VideoEncoder,
        PeopleCounter,
        IntercomNetworkDevice,
        Radar,
        IoDevice,
        Lidar,
        AccessControlReader,
        AccessControlBox,
        AccessControlDoor,
        Speaker,
        ThermometryDevice,
        NetworkLoudspeakerDevice,
        MissionControl,
        AudioAnalytics,
        Recorder,
        BodyWornCamera,
        Decoder,
    }
}
