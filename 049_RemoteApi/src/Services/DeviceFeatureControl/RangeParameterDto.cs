/*
 * A numeric parameter described by Min, Max, Step and a unit type, with the selected value held as
 * a double; the class itself enforces no bounds.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.DeviceFeatureControl
{
    [DataContract]
    public class RangeParameterDto : ParameterBaseDto
    {
        [DataMember]
        public UnitTypeDto Unit { get; set; }

        [DataMember]
        public double Min { get; set; }

        [DataMember]
        public double Max { get; set; }

        [DataMember]
        public double Step { get; set; }

        [DataMember]
        public double SelectedValue { get; set; }
    }
}
