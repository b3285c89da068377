/*
 * Maps a motion detection version value to its plain version number and fails for any value
 * without a mapping.
 */
using Telvonex.Core.Contracts;
using WindowsClientApi.Video.MotionDetection;
using VideoMotionDetectionVersionDto = WindowsClientApi.Video.MotionDetection.MotionDetectionVersionDto;

namespace Client.Configuration.Cameras.MotionDetection.Private;

public static class Converter
{
    public static int ConvertToNumber(VideoMotionDetectionVersionDto version)
    {
        switch (version)
        {
            case VideoMotionDetectionVersionDto.V1:
                return 1;
            case VideoMotionDetectionVersionDto.V2:
                return 2;
            case VideoMotionDetectionVersionDto.V4:
                return 4;
            default:
                // Any other value, including one cast from an undefined number, ends here and
                // throws, so callers never receive a fallback number.
                throw Asserter.FailException("Vmd version {0} is not supported!", version);
        }
    }
}
