/*
 * Lists the rotate modes and rotation degrees a video source configuration accepts; both lists
 * default to null rather than to empty lists, so callers must test for null.
 */
using System.Collections.Generic;

namespace Telvonex.Onvif.Media
{
    public class VideoSourceConfigurationOptions
    {
        public VideoSourceConfigurationOptions(IReadOnlyList<RotateMode?> rotateModes = null, IReadOnlyList<int?> degree = null)
        {
            RotateModes = rotateModes;
            Degrees = degree;
        }

        public IReadOnlyList<RotateMode?> RotateModes { get; private set; }
        public IReadOnlyList<int?> Degrees { get; private set; }
    }
}
