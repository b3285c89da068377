/*
 * Holds one PTZ preset as a name plus pan, tilt and zoom kept as raw strings, set once in the
 * constructor and read-only from outside.
 */
namespace Client.Management.DeviceConfiguration.Private.FileFormat.PtzPresets
{
    internal class PtzPreset
    {
        public PtzPreset(string name, string pan, string tilt, string zoom)
        {
            Name = name;
            Pan = pan;
            Tilt = tilt;
            Zoom = zoom;
        }

        public string Name { get; private set; }
        public string Pan { get; private set; }
        public string Tilt { get; private set; }
        public string Zoom { get; private set; }
    }
}
