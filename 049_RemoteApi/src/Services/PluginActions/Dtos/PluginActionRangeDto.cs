using System.Runtime.Serialization;

namespace WindowsClientApi.Services.PluginActions.Dtos
{
    /// <summary>
    /// The bounds of a number parameter; null for no bound.
    /// </summary>
    [DataContract]
    public class PluginActionRangeDto
    {
        [DataMember]
        public int? Min { get; set; }

        [DataMember]
        public int? Max { get; set; }
    }
}
