namespace WindowsClientApi.Services.Certificates
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Result of setting the valid days.
    /// </summary>
    [DataContract]
    public class ValidDaysSetResultDto
    {
        public ValidDaysSetResultDto(ValidDaysSetStatus status)
        {
            Status = status;
        }

        [DataMember]
        public ValidDaysSetStatus Status { get; private set; }
    }
}
