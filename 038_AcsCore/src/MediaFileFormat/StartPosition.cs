namespace AcsCore.MediaFileFormat
{
    using System;

    /// <summary>
    /// Defines what start position <see cref="Index.IIndexFormatParser.Seek"/> will use.
    /// </summary>
    public enum StartPosition
    {
        /// <summary>
        /// The start time of the recording stream is the first time where the start time is 
        /// before or equal to the specified search time.
        /// </summary>
        BeforeOrAtStartTime,

        /// <summary>
        /// The start time of the recording stream is the first time where the start time is 
        /// after to the specified search time.
        /// </summary>
        AfterStartTime,

        /// <summary>
        /// The index parser's name for BeforeOrAtStartTime: it goes back to the sync point at or
        /// before the start time.
        /// </summary>
        Exact = BeforeOrAtStartTime,

        /// <summary>
        /// The playback's name for BeforeOrAtStartTime: reading begins on the sync point that covers the
        /// start time.
        /// </summary>
        OnFirstSync = BeforeOrAtStartTime
    }
}
