/*
 * Declares a check on a media format writer for whether its file should split.
 */
namespace AcsCore.MediaFileFormat
{
    using JetBrains.Annotations;

    public interface IFileSplittingStrategy
    {
        bool ShouldSplitFile([NotNull] IMediaFormatWriter writer);
    }
}
