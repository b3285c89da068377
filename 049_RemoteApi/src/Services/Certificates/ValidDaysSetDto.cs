namespace WindowsClientApi.Services.Certificates
{
    using System.Runtime.Serialization;
    using WindowsClientApi.Common.ServerManagement;

    /// <summary>
    /// How many days the certificates the server's authority issues are valid.
    /// </summary>
    [DataContract]
    public class ValidDaysSetDto
    {
        public ValidDaysSetDto(ServerIdDto serverId, int validDays)
        {
            ServerId = serverId;
            ValidDays = validDays;
        }

        [DataMember]
        public ServerIdDto ServerId { get; private set; }

        [DataMember]
        public int ValidDays { get; private set; }
    }
}
