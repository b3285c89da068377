/*
 * Collects legacy VMD1 motion detection windows. The list is created in the constructor and its
 * setter is private, so windows are added through AddMotionDetectionWindow or the list itself.
 */
namespace WindowsClientApi.Video.MotionDetection.LegacyVmd
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using WindowsClientApi.Common;

    [DataContract]
    public class Vmd1ConfigurationDto : Dto
    {
        public Vmd1ConfigurationDto()
        {
            this.MotionDetectionWindows = new List<MotionDetectionWindowDto>();
        }

        [DataMember]
        public IList<MotionDetectionWindowDto> MotionDetectionWindows { get; private set; }

        public void AddMotionDetectionWindow(MotionDetectionWindowDto motionDetectionWindow)
        {
            // Adds without any check, so duplicate windows and null entries are both kept.
            this.MotionDetectionWindows.Add(motionDetectionWindow);
        }
    }
}
