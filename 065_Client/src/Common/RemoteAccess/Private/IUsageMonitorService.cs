namespace Client.Common.RemoteAccess.Private
{
    using System;
    using System.Threading.Tasks;
    using Telvonex.ClientCommunication.Servers;

    /// <summary>
    /// What <see cref="RemoteAccessService"/> uses of <see cref="UsageMonitorService"/>.
    /// </summary>
    internal interface IUsageMonitorService
    {
        event EventHandler<RemoteAccessUsageEventArgs> RemoteAccessUsageUpdated;

        event EventHandler<ServersChangedEventArgs> RelayPrevented;

        RemoteAccessUsage GetCurrentUsage();

        Task<RemoteAccessUsage> GetUpdatedUsageAsync();

        bool IsRelayPrevented(string address);
    }
}
