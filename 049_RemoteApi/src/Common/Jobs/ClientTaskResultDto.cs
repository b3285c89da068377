namespace WindowsClientApi.Common.Jobs
{
    using System.Runtime.Serialization;

    /// <summary>
    /// What a client task returns to the server's job; each task derives its own result.
    /// </summary>
    [DataContract]
    public class ClientTaskResultDto : Dto
    {
    }
}
