namespace WindowsClientApi.Common.UserHandling
{
    using System.Runtime.Serialization;

    /// <summary>
    /// A user's priority when controlling a PTZ camera; no level means no priority set.
    /// </summary>
    [DataContract]
    public class PtzPriority
    {
        public PtzPriority(uint? ptzPriorityLevel)
        {
            PtzPriorityLevel = ptzPriorityLevel;
        }

        [DataMember]
        public uint? PtzPriorityLevel { get; private set; }
    }
}
