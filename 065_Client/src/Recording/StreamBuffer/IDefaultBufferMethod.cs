/*
 * Contract with one query that tells whether a memory buffer is in use.
 */
namespace Client.Recording.StreamBuffer
{
    public interface IDefaultBufferMethod
    {
        bool IsUsingMemoryBuffer();
    }
}
