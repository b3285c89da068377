/*
 * Asynchronously adds and starts, or stops and removes, the caches tied to one server.
 */
namespace Client.Application.LogOn.Private
{
    using System.Threading.Tasks;
    using Telvonex.ClientCommunication.Servers;

    public interface ICacheInitializer
    {
        Task AddAndStartCachesAsync(ServerId serverId);

        Task StopAndRemoveCachesAsync(ServerId serverId);
    }
}
