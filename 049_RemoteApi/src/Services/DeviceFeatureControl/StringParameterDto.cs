/*
 * A free-text parameter whose current value is held in SelectedValue.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.DeviceFeatureControl
{
    [DataContract]
    public class StringParameterDto : ParameterBaseDto
    {
        [DataMember]
        public string SelectedValue { get; set; }
    }
}
