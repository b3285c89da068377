namespace WindowsClientApi.Common.Jobs
{
    using System.Runtime.Serialization;

    /// <summary>
    /// The zip file the collected device data was saved to; null when it could not be written.
    /// </summary>
    [DataContract]
    public class ImportCollectedDataClientTaskResultDto : ClientTaskResultDto
    {
        [DataMember]
        public string Path { get; set; }
    }
}
