/*
 * Configuration error specific to VMD4; also catchable through its AcapVmdConfigurationException
 * base type.
 */
namespace WindowsClientApi.VideoSourceHandling.MotionDetection.AcapVmd
{
    public class Vmd4ConfigurationException : AcapVmdConfigurationException
    {
        public Vmd4ConfigurationException(string message) : base(message)
        {
        }
    }
}
