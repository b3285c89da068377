namespace Client.Common.RemoteAccess.Private
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Web;

    /// <summary>
    /// Keeps the relay usage (data left, service level) of the MyTelvonex account. The relay's usage service (RMR)
    /// can't be reached here: an update answers "no contact", and the usage stays the default one, which has no data
    /// left, so the relay is prevented.
    /// </summary>
    [SingleInstance]
    internal class UsageMonitorService : IUsageMonitorService
    {
        private readonly RemoteAccessUsage usage = new RemoteAccessUsage(
            string.Empty,
            new Dictionary<ServerId, RemoteAccessConnectionType>(),
            0,
            0,
            false,
            0,
            0,
            false,
            string.Empty);

        public event EventHandler<RemoteAccessUsageEventArgs> RemoteAccessUsageUpdated;

        public event EventHandler<ServersChangedEventArgs> RelayPrevented;

        public RemoteAccessUsage GetCurrentUsage()
        {
            return usage;
        }

        public Task<RemoteAccessUsage> GetUpdatedUsageAsync()
        {
            return Task.FromException<RemoteAccessUsage>(new NoContactWebException("The relay's usage service can't be reached."));
        }

        public bool IsRelayPrevented(string address)
        {
            return !usage.IsUnlimited && usage.DataLeft <= 0;
        }
    }
}
