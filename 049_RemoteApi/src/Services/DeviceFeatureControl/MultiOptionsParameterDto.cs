/*
 * A parameter chosen from a set of options; ValueNiceNames maps each option value to a display
 * name, and SelectedValue holds the current choice.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.DeviceFeatureControl
{
    [DataContract]
    public class MultiOptionsParameterDto : ParameterBaseDto
    {
        public MultiOptionsParameterDto()
        {
            ValueNiceNames = new Dictionary<string, string>();
        }

        [DataMember]
        public string SelectedValue { get; set; }

        [DataMember]
        public IDictionary<string, string> ValueNiceNames { get; set; }
    }
}
