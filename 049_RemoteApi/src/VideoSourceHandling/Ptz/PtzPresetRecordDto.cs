namespace WindowsClientApi.VideoSourceHandling.Ptz
{
    using System.Runtime.Serialization;

    /// <summary>
    /// A PTZ preset of a camera as the server records it: its name and the camera's token for it.
    /// </summary>
    [DataContract]
    public class PtzPresetRecordDto
    {
        public PtzPresetRecordDto(string name, string token)
        {
            Name = name;
            Token = token;
        }

        [DataMember]
        public string Name { get; private set; }

        [DataMember]
        public string Token { get; private set; }
    }
}
