/*
 * One video transform, with all values set after construction. Either transform part may stay
 * null, and the time bounds are plain strings.
 */
namespace ExternalApi.AcsApi.VideoSourceHandling.Cameras.Dtos
{
    public class VideoTransformDto
    {
        public VideoStitchingTransformDto StitchingTransform { get; set; }
        public VideoDewarpTransformDto DewarpTransform { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
    }
}
