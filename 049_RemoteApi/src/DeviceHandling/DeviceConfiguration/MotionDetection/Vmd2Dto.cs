/*
 * Carries the whole Vmd2 motion detection configuration as one string, neither parsed nor checked
 * by this class.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.DeviceConfiguration.MotionDetection
{
    [DataContract]
    public class Vmd2Dto
    {
        public Vmd2Dto(string configuration)
        {
            Configuration = configuration;
        }

        [DataMember]
        public string Configuration { get; private set; }
    }
}
