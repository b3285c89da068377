using System.Runtime.Serialization;
using WindowsClientApi.Video.Ptz;

namespace WindowsClientApi.VideoSourceHandling.Ptz
{
    /// <summary>
    /// A PTZ preset kept by the server for a camera without mechanical PTZ: the digital pan, tilt
    /// and zoom of the view, under the preset's id.
    /// </summary>
    [DataContract]
    public class DigitalPtzPresetDto : PtzPresetDto
    {
        public DigitalPtzPresetDto(int id, string name, int position, double pan, double tilt, double zoom)
            : base(name, position, false, null)
        {
            Id = id;
            Pan = pan;
            Tilt = tilt;
            Zoom = zoom;
        }

        [DataMember]
        public int Id { get; private set; }

        [DataMember]
        public double Pan { get; private set; }

        [DataMember]
        public double Tilt { get; private set; }

        [DataMember]
        public double Zoom { get; private set; }
    }
}
