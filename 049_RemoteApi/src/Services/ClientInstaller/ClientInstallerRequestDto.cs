namespace WindowsClientApi.Services.ClientInstaller
{
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;

    /// <summary>
    /// Asks for one chunk of the client installer; chunks count from 0.
    /// </summary>
    [DataContract]
    public class ClientInstallerRequestDto : Dto
    {
        public ClientInstallerRequestDto(int chunk)
        {
            Chunk = chunk;
        }

        [DataMember]
        public int Chunk { get; private set; }
    }
}
