using System.Net;
using System.Threading.Tasks;

namespace Telvonex.Net
{
    /*
     * This interface does not Map perfectly one to one against the system.net.Dns class.
     * This is done to remove ambiguous methods that would make deducting async from there hard.
     */
    public interface IHostNameResolver
    {
        /// <summary>
        /// This method is used to extract hostname or ip info from string provided(same as DNS.GetHostEntryAsync())
        /// * It is not async in the fullest sense of the word as it queues work on the ThreadPool
        /// * This class will not throw exceptions(it threats exceptions as fatal)
        /// * Description of how DNS determines failure/success see original MSDN definitions here http://msdn.microsoft.com/en-us/library/system.net.dns.gethostnameasync.aspx
        /// </summary>
        /// <param name="address">string to be used to extract hostname entry or ip info</param>
        /// <returns>IPHostEntry object with relevant info, or null if search failed</returns>
        Task<IPHostEntry> GetIPHostEntryAsync(string address);
    }
}
