/*
 * Preset identified by Id and Name, built either from a token or from pan, tilt and zoom values.
 */
namespace ExternalApi.AcsApi.VideoSourceHandling.Ptz.Dtos
{
    public class PtzPresetDto
    {
        /// <summary>
        /// Token form, in which Pan, Tilt and Zoom stay null.
        /// </summary>
        public PtzPresetDto(int id, string name, string token)
        {
            Id = id;
            Name = name;
            Token = token;
        }

        /// <summary>
        /// Position form, in which Token stays null.
        /// </summary>
        public PtzPresetDto(int id, string name, double pan, double tilt, double zoom)
        {
            Id = id;
            Name = name;
            Pan = pan;
            Tilt = tilt;
            Zoom = zoom;
        }

        public int Id { get; }
        public string Name { get; }
        public string Token { get; }
        public double? Pan { get; }
        public double? Tilt { get; }
        public double? Zoom { get; }
    }
}
