/*
 * States of a local storage recording; Unknown is the zero default.
 */
namespace Telvonex.Net.Vapix.LocalStorage
{
    public enum RecordingStatus
    {
        Unknown,
        Completed,
        Recording,
        Initiated
    }
}
