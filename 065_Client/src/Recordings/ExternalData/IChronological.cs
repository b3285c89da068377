/*
 * Declares an item with a creation value stored as an unsigned 64-bit number.
 */
namespace Client.Recordings.ExternalData
{
    public interface IChronological
    {
        ulong Created { get; }        
    }
}
