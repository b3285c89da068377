namespace WindowsClientApi.DeviceHandling.CollectData
{
    using System.Runtime.Serialization;

    /// <summary>
    /// What to collect from each device: the path on the device and how to store it.
    /// </summary>
    [DataContract]
    public class CollectDataRequestDto
    {
        public CollectDataRequestDto(string collectPath, CollectDataMode collectDataMode)
        {
            CollectPath = collectPath;
            CollectDataMode = collectDataMode;
        }

        [DataMember]
        public string CollectPath { get; private set; }

        [DataMember]
        public CollectDataMode CollectDataMode { get; private set; }
    }
}
