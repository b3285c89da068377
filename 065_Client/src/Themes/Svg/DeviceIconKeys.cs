/*
 * Names the icon keys for device kinds, mixing literal strings with nameof values.
 */
namespace Client.Themes.Svg
{
    public static class DeviceIconKeys
    {
        /// <summary>
        /// These four literals, and Recorder further down, differ from their property names: Camera
        /// yields "CameraIconTemplate", so renaming the property leaves the key unchanged.
        /// </summary>
        public static string Devices { get; } = "DevicesIconTemplate";
        public static string Camera { get; } = "CameraIconTemplate";
        public static string Decoder { get; } = "DecoderIconTemplate";
	    public static string Encoder { get; } = "EncoderIconTemplate";
	    /// <summary>
	    /// From here on, except for Recorder, each value uses nameof and equals the property name,
	    /// so NetworkSwitch yields "NetworkSwitch" and a rename changes the key.
	    /// </summary>
	    public static string NetworkIOAudioModule { get; } = nameof(NetworkIOAudioModule);
	    public static string NetworkDoorController { get; } = nameof(NetworkDoorController);
	    public static string NetworkSpeaker { get; } = nameof(NetworkSpeaker);
	    public static string NetworkRadarDetector { get; } = nameof(NetworkRadarDetector);
	    public static string NetworkSwitch { get; } = nameof(NetworkSwitch);
	    public static string Radar { get; } = nameof(Radar);
	    public static string HardDiskIconTemplate { get; } = nameof(HardDiskIconTemplate);
        public static string NetworkShareIconTemplate { get; } = nameof(NetworkShareIconTemplate);
	    public static string Stream { get; } = nameof(Stream);
	    public static string SirenAndLight { get; } = nameof(SirenAndLight);
	    public static string Recorder { get; } = "RecorderIconTemplate";
	    public static string Maintenance { get; } = nameof(Maintenance);
	    public static string Disconnected { get; } = nameof(Disconnected);
    }
}
