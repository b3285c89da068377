namespace WindowsClientApi.Common.Jobs
{
    using System.Runtime.Serialization;

    /// <summary>
    /// What the server hands a client task when it calls it back for a job; jobs that need more derive from it.
    /// </summary>
    [DataContract]
    public class JobParameterDto : Dto
    {
    }
}
