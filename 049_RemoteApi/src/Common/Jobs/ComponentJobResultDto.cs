namespace WindowsClientApi.Common.Jobs
{
    using System.Runtime.Serialization;

    /// <summary>
    /// The result of a component job; ErrorMessage is set when it failed.
    /// </summary>
    [DataContract]
    public class ComponentJobResultDto : JobResultDto
    {
        [DataMember]
        public string ErrorMessage { get; set; }
    }
}
