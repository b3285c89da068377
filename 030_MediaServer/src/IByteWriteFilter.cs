/*
 * Push-style byte sink: Write takes a whole array, returns an int.
 */
namespace MediaServer
{
    public interface IByteWriteFilter
    {
        int Write(byte[] data);
    }
}
