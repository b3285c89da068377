/*
 * Pairs a video view's token with its name, both set once in the constructor; EditCameraDto and
 * EditCameraResultDto each carry one.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Video.Cameras
{
    /// <summary>
    ///     Represents a name view.
    /// </summary>
    [DataContract]
    public class VideoViewDto
    {
        public VideoViewDto(string token, string name)
        {
            Token = token;
            Name = name;
        }

        [DataMember]
        public string Token { get; private set; }


        [DataMember]
        public string Name { get; private set; }
    }

}
