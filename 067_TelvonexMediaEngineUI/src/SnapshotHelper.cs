/*
 * Sets an Image's Stretch, StretchDirection and size limits for showing a video snapshot according
 * to a fill mode; any other FillMode value throws ArgumentOutOfRangeException.
 */
using System.Windows;
using System.Windows.Controls;
using Telvonex.MediaEngine.Streaming.Data;

namespace Telvonex.MediaEngine.UI;

public static class SnapshotHelper
{
    public static void UpdateSnapshotImage(this Image image, FillMode fillMode, Size areaSize, Size videoSize)
    {
        switch (fillMode)
        {
            case FillMode.None:
                image.Stretch = System.Windows.Media.Stretch.Uniform;
                // Uniform stretch capped at the video's own size lets the image shrink to fit but
                // never grow past the video dimensions.
                image.MaxHeight = videoSize.Height;
                image.MaxWidth = videoSize.Width;
                break;

            case FillMode.Uniform:
                // Limits left by an earlier None call are removed by resetting them to infinity.
                image.MaxHeight = double.PositiveInfinity;
                image.MaxWidth = double.PositiveInfinity;
                image.Stretch = System.Windows.Media.Stretch.Uniform;
                image.StretchDirection = StretchDirection.Both;
                break;

            case FillMode.UniformToFill:
                image.MaxHeight = double.PositiveInfinity;
                image.MaxWidth = double.PositiveInfinity;
                image.StretchDirection = StretchDirection.Both;
                var aspectRatio = videoSize.Width / videoSize.Height;
                var areaRatio = areaSize.Width / areaSize.Height;

                // When the area and the video differ in orientation, Uniform is used instead of
                // filling. For example, a 0.75 portrait area with a 1.78 video takes this branch.
                // A ratio of exactly 1 on either side never takes it.
                if ((areaRatio < 1 && aspectRatio > 1) || (areaRatio > 1 && aspectRatio < 1))
                {
                    image.Stretch = System.Windows.Media.Stretch.Uniform;
                    break;
                }

                image.Stretch = System.Windows.Media.Stretch.UniformToFill;
                break;

            default:
                throw new ArgumentOutOfRangeException(nameof(fillMode));
        }
    }
}
