using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.ComponentTriggers.Dtos
{
    /// <summary>
    /// A parameter of a component trigger: a number in a range, or one of a list of options.
    /// </summary>
    [DataContract]
    public class ComponentTriggerParameterDto
    {
        [DataMember]
        public ComponentTriggerParamType Type { get; set; }

        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Where the parameter stands among the trigger's parameters.
        /// </summary>
        [DataMember]
        public int OrderIndex { get; set; }

        /// <summary>
        /// For a Range parameter.
        /// </summary>
        [DataMember]
        public ComponentTriggerRangeDto Range { get; set; }

        [DataMember]
        public int? DefaultValue { get; set; }

        /// <summary>
        /// For an Enumeration parameter.
        /// </summary>
        [DataMember]
        public IReadOnlyList<ComponentTriggerEnumOptionDto> Options { get; set; }

        [DataMember]
        public string DefaultOptionId { get; set; }
    }
}
