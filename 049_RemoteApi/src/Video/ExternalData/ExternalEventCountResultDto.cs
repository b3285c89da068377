namespace WindowsClientApi.Video.ExternalData
{
    using System.Runtime.Serialization;

    using WindowsClientApi.Common;

    /// <summary>
    /// How many external events one server holds for a search, and whether its search limit was reached.
    /// </summary>
    [DataContract]
    public class ExternalEventCountResultDto : Dto
    {
        [DataMember]
        public int Count { get; set; }

        [DataMember]
        public bool IsLimitReached { get; set; }
    }
}
