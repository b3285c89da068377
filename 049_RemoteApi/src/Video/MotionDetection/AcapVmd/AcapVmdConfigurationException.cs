/*
 * Base exception for motion detection configuration errors; the Vmd2 and Vmd4 exceptions derive
 * from it.
 */
namespace WindowsClientApi.VideoSourceHandling.MotionDetection.AcapVmd
{
    using System;

    [Serializable]
    public class AcapVmdConfigurationException : Exception
    {
        public AcapVmdConfigurationException(string message)
            : base(message)
        {
        }
    }
}
