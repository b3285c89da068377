using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.PluginActions.Dtos
{
    /// <summary>
    /// A parameter of a plug-in action: a number in a range, or one of a list of options.
    /// </summary>
    [DataContract]
    public class PluginActionParameterDto
    {
        [DataMember]
        public PluginActionParameterType Type { get; set; }

        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// For a Range parameter.
        /// </summary>
        [DataMember]
        public PluginActionRangeDto Range { get; set; }

        /// <summary>
        /// For an Enum parameter.
        /// </summary>
        [DataMember]
        public IReadOnlyList<PluginActionEnumOptionDto> Options { get; set; }
    }
}
