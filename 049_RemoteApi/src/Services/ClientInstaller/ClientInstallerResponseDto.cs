namespace WindowsClientApi.Services.ClientInstaller
{
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;

    /// <summary>
    /// One chunk of the client installer: the bytes read into Data, and whether it is the last chunk.
    /// </summary>
    [DataContract]
    public class ClientInstallerResponseDto : Dto
    {
        [DataMember]
        public byte[] Data { get; set; }

        [DataMember]
        public int BytesRead { get; set; }

        [DataMember]
        public bool IsLastChunk { get; set; }
    }
}
