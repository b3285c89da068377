using System.Runtime.Serialization;

namespace WindowsClientApi.Services.ComponentTriggers.Dtos
{
    /// <summary>
    /// One option of an Enumeration parameter.
    /// </summary>
    [DataContract]
    public class ComponentTriggerEnumOptionDto
    {
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public int OrderIndex { get; set; }
    }
}
