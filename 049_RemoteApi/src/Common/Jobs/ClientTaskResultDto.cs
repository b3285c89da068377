namespace WindowsClientApi.Common.Jobs
{
    using System.Runtime.Serialization;

    /// <summary>
    /// What a client task returns to the server's job; each task derives its own result.
    /// </summary>
    [DataContract]
    public class ClientTaskResultDto : Dto
    {
        /// <summary>
        /// The part of the result that belongs to one server's job; the whole result unless a task splits it.
        /// </summary>
        public virtual ClientTaskResultDto FilterOnServerId(System.Guid serverId)
        {
            return this;
        }
    }
}
