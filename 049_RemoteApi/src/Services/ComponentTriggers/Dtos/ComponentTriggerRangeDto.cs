using System.Runtime.Serialization;

namespace WindowsClientApi.Services.ComponentTriggers.Dtos
{
    /// <summary>
    /// The bounds of a number parameter; null for no bound.
    /// </summary>
    [DataContract]
    public class ComponentTriggerRangeDto
    {
        [DataMember]
        public int? Min { get; set; }

        [DataMember]
        public int? Max { get; set; }
    }
}
