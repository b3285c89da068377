/*
 * Holds the shared constants of the index file format: the default name suffix, the version the
 * writer emits, the -1 markers for an absent section or frame offset, and the exception thrown for
 * a version that cannot be read.
 */
namespace AcsCore.MediaFileFormat
{
    using Telvonex.MediaStreaming.MediaExceptions;

    /// <summary>
    /// Provides format information for .acsi file.
    /// </summary>
    public static class IndexFileFormatHandler
    {
        public const string DefaultFileNameSuffix = ".acsi";
        public static readonly uint CurrentVersion = 1;
        public static readonly long NoMoreSectionOffset = -1;
        public static readonly long NoMoreFrameOffset = -1;

        internal static UnsupportedVersionMediaException CreateUnsupportedVersionMediaException(uint version)
        {
            return new UnsupportedVersionMediaException(
                $"Reading from index file version {version} is not supported.");
        }
    }
}
