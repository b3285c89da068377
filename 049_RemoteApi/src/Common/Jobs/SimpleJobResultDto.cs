namespace WindowsClientApi.Common.Jobs
{
    using System.Runtime.Serialization;

    /// <summary>
    /// A job result that is one message.
    /// </summary>
    [DataContract]
    public class SimpleJobResultDto : JobResultDto
    {
        [DataMember]
        public string ResultMessage { get; set; }
    }
}
