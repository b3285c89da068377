using System.Net;

namespace Telvonex.Net
{
    /*
     * This interface does not Map perfectly one to one against the System.Net.Dns class.
     * This is done to remove ambiguous methods that would make deducting async from there hard.
     */
    internal interface IDnsWrapper
    {
        /// <summary>
        /// Synchronous; asynchronous callers must move this call off their own thread.
        /// </summary>
        IPHostEntry GetHostEntry(string address);
    }
}
