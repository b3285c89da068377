/*
 * Describes a stitching transform over a time range, copying the raw table bytes, id, description
 * and start and end times from a DTO. There is no parameterless constructor, so every instance
 * needs a DTO.
 */
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.CameraInstallation;

namespace Client.Common.Cameras.Data
{
    public class VideoStitchingTransform : VideoTransform
    {
        public VideoStitchingTransform(VideoStitchingTransformDto videoTransformDto)
        {
            EndTime = videoTransformDto.EndTime;
            StartTime = videoTransformDto.StartTime;

            RawTransformTable = videoTransformDto.RawTransformTable;
            Id = videoTransformDto.Id;
            Description = videoTransformDto.Description;
        }

        public byte[] RawTransformTable { get; set; }

        public string Id { get; set; }

        public string Description { get; set; }
    }
}
