using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace CA.Core.Net
{
    /// <summary>System.Net.Dns behind an interface, so name lookups can be replaced.</summary>
    public interface IDnsWrapper
    {
        string GetHostName();

        IPHostEntry GetHostEntry(string hostNameOrAddress);

        Task<IPHostEntry> GetHostEntryAsync(string hostNameOrAddress);

        Task<IPHostEntry> GetHostEntryAsync(string hostNameOrAddress, CancellationToken ct);
    }
}
