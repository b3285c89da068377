/*
 * Declares reading of index frame and section headers by byte offset, along with the format
 * version and the offset of the first section header.
 */
namespace AcsCore.MediaFileFormat
{
    public interface IIndexFormatReader
    {
        long FirstSectionHeaderOffset { get; }
        uint FormatVersion { get; }
        IndexFrameHeader GetFrameHeader(long offset);
        IndexSectionHeader GetSectionHeader(long offset);
    }
}
