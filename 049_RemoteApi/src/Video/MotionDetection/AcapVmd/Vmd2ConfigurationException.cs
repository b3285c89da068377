/*
 * Configuration error specific to VMD2; catchable as AcapVmdConfigurationException, which supplies
 * its message.
 */
namespace WindowsClientApi.VideoSourceHandling.MotionDetection.AcapVmd
{
    public class Vmd2ConfigurationException : AcapVmdConfigurationException
    {
        public Vmd2ConfigurationException(string message) : base(message)
        {
        }
    }
}
