using System.Runtime.Serialization;

namespace WindowsClientApi.Services.PluginActions.Dtos
{
    /// <summary>
    /// One option of an Enum parameter.
    /// </summary>
    [DataContract]
    public class PluginActionEnumOptionDto
    {
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string Name { get; set; }
    }
}
