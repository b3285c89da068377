/*
 * Pull-style byte source: Read fills buffer from offset, returns count.
 */
namespace MediaServer
{
    public interface IByteReadFilter
    {
        int Read(byte[] buffer, int offset, int length);
    }
}
