namespace WindowsClientApi.DeviceHandling.DeviceConfiguration.SessionInitiationProtocol
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Longest call in seconds; 0 means no limit.
    /// </summary>
    [DataContract]
    public class MaxCallDurationDto
    {
        public MaxCallDurationDto(int seconds)
        {
            Seconds = seconds;
        }

        [DataMember]
        public int Seconds { get; private set; }
    }
}
