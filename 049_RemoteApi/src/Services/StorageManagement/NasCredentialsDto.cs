using System.Runtime.Serialization;

namespace WindowsClientApi.Services.StorageManagement
{
    /// <summary>
    /// The credentials a server keeps for a network share; both null when it connects without.
    /// </summary>
    [DataContract]
    public class NasCredentialsDto
    {
        public NasCredentialsDto(string username, string password)
        {
            Username = username;
            Password = password;
        }

        [DataMember]
        public string Username { get; private set; }

        [DataMember]
        public string Password { get; private set; }
    }
}
