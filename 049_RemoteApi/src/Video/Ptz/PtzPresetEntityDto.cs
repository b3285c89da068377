/*
 * A PTZ preset by name and token, both get-only and so set only through the constructor.
 */
namespace WindowsClientApi.Video.Ptz
{
    using System.Runtime.Serialization;

    [DataContract]
    public class PtzPresetEntityDto
    {
        public PtzPresetEntityDto(string name, string token)
        {
            this.Name = name;
            this.Token = token;
        }

        [DataMember]
        public string Name { get; }

        [DataMember]
        public string Token { get; }
    }
}
