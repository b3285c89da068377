/*
 * Per-server user settings: loaded or created asynchronously for a server and user SID, and saved
 * asynchronously per server.
 */
using Telvonex.ClientCommunication.Servers;
using System.Threading.Tasks;

namespace Client.Application.LogOn.Private
{
    using Client.Configuration.Application.Settings;
    using System.Diagnostics.CodeAnalysis;

    public interface IUserSettings
    {
        Task LoadOrCreateAsync(ServerId serverId, string userSid);

        Task SaveAsync(ServerId serverId);
    }
}
