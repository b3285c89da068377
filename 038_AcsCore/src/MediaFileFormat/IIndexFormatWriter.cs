/*
 * Declares writing of frame headers into sections that are opened and closed, plus a flush.
 */
namespace AcsCore.MediaFileFormat
{
    public interface IIndexFormatWriter
    {
        void AddFrame(IndexFrameHeader frame);
        void CloseSection();
        void StartSection();
        void Flush();
    }
}
