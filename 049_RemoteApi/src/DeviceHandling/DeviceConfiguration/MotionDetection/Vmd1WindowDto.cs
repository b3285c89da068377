/*
 * Holds the settings of one Vmd1 motion detection window as a string-to-string dictionary, stored
 * as the caller's reference without a copy.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.DeviceConfiguration.MotionDetection
{
    [DataContract]
    public class Vmd1WindowDto
    {
        public Vmd1WindowDto(IDictionary<string, string> parameters)
        {
            Parameters = parameters;
        }

        [DataMember]
        public IDictionary<string, string> Parameters { get; private set; }
    }
}
