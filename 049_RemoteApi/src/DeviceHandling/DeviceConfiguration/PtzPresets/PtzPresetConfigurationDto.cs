namespace WindowsClientApi.DeviceHandling.DeviceConfiguration.PtzPresets
{
    using System.Runtime.Serialization;

    /// <summary>
    /// A PTZ preset position of a device configuration, with the values as the device gives them.
    /// </summary>
    [DataContract]
    public class PtzPresetConfigurationDto
    {
        public PtzPresetConfigurationDto(string name, string pan, string tilt, string zoom)
        {
            Name = name;
            Pan = pan;
            Tilt = tilt;
            Zoom = zoom;
        }

        [DataMember] public string Name { get; private set; }
        [DataMember] public string Pan { get; private set; }
        [DataMember] public string Tilt { get; private set; }
        [DataMember] public string Zoom { get; private set; }
    }
}
