using System;

namespace AcsCore.Export
{
    /// <summary>
    /// The file name extension (without the dot) of each container format an export writes.
    /// </summary>
    public static class MediaContainerFormatExtensions
    {
        public static string FileExtension(this MediaContainerFormat format)
        {
            switch (format)
            {
                case MediaContainerFormat.Asf:
                    return "asf";
                case MediaContainerFormat.Mp4:
                    return "mp4";
                case MediaContainerFormat.Mkv:
                    return "mkv";
                case MediaContainerFormat.AVI:
                    return "avi";
                case MediaContainerFormat.PDF:
                    return "pdf";
                default:
                    throw new ArgumentOutOfRangeException(nameof(format), format, null);
            }
        }
    }
}
