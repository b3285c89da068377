namespace Telvonex.Onvif.Ptz
{
    /// <summary>
    /// A Ptz.Preset object
    /// </summary>
    public class Preset
    {
        /// <summary>
        /// Constructs a PTZ Preset.
        /// </summary>
        public Preset(Vector position, PresetId id, string name)
        {
            // Position is null when the camera reported no position for this preset.
            this.Position = position;
            this.Id = id;
            this.Name = name;
        }

        /// <summary>
        /// The preset position.
        /// </summary>
        public Vector Position { get; }

        /// <summary>
        /// The preset token.
        /// </summary>
        public PresetId Id { get; }

        /// <summary>
        /// The preset name
        /// </summary>
        public string Name { get; }
    }
}
