/*
 * Describes one stored PTZ preset: its name, Position, whether it is the home preset, and a Data
 * string. These four are fixed at construction, while Token has a public setter and can be filled
 * in afterwards.
 */
namespace WindowsClientApi.Video.Ptz
{
    using WindowsClientApi.Common;
    using System.Runtime.Serialization;
    
    [DataContract]
    public class PtzPresetDto
    {
        public PtzPresetDto(string name, int position, bool isHome, string data)
        {
            Name = name;
            Position = position;
            IsHome = isHome;
            Data = data;
        }

        [DataMember]
        public string Name { get; private set; }

        [DataMember]
        public int Position { get; private set; }

        [DataMember]
        public bool IsHome { get; private set; }

        [DataMember]
        public string Data { get; private set; }

        /// <summary>
        /// The device's token for the preset (ONVIF), which goto-preset names it by.
        /// </summary>
        [DataMember]
        public string Token { get; set; }
    }
}
