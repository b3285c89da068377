namespace AcsCore.MediaFileFormat
{
    using System;

    /// <summary>
    /// Extension methods for converting StartPosition to and from string.
    /// </summary>
    public static class StartPositionConverter
    {
        /// <summary>
        /// Converts a startPosition enum to a text.
        /// </summary>
        /// <param name="startPosition">What part of file this position represent.</param>
        /// <returns>Text representation of <paramref name="startPosition" />.</returns>
        public static string ToText(this StartPosition startPosition)
        {
            // The strings are display text only; AfterStartTime has no trailing period, unlike the
            // other value.
            switch (startPosition)
            {
                case StartPosition.BeforeOrAtStartTime:
                    return "Before or at start time.";
                case StartPosition.AfterStartTime:
                    return "After start time";
                default:
                    // Values outside the two known members throw rather than returning a fallback
                    // text.
                    throw new ArgumentException("Unknown enum value: " + startPosition, nameof(startPosition));
            }
        }
    }
}
