/*
 * Fixed traits of the index file format: the file name suffix, the version number the writer
 * stamps at the start of every file, the -1 offsets that end a chain, and the exception readers
 * throw for a version they cannot parse.
 */
using System;
using Telvonex.MediaStreaming.MediaExceptions;

namespace AcsCore.MediaFileFormat.Index
{
    /// <summary>
    /// Handles fixed file format traits such as version number.
    /// </summary>
    public static class IndexFileFormatHandler
    {
        public const string DefaultFileNameSuffix = ".acsi";
        public static readonly uint CurrentVersion = 1;
        /// <summary>
        /// A file offset is never negative, so -1 can mark the last section; IndexFormatWriter also
        /// uses it to tell that it has not yet written a section.
        /// </summary>
        public static readonly long NoMoreSectionOffset = -1;
        public static readonly long NoMoreFrameOffset = -1;

        internal static UnsupportedVersionMediaException CreateUnsupportedVersionMediaException(uint version)
        {
            return new UnsupportedVersionMediaException(String.Format("Reading from index file version {0} is not supported.", version));
        }
    }
}
