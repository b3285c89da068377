/*
 * Base for video transforms, holding settable start and end times shared by its subtypes.
 */
namespace Client.Common.Cameras.Data
{
    public abstract class VideoTransform
    {
        protected VideoTransform()
        {
        }

        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }
    }
}
