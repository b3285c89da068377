// ReSharper disable once CheckNamespace
namespace Client.Application.LogOn.Private.UI
{
    using Configuration.Application.Settings.Servers;
    using System.Diagnostics.CodeAnalysis;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Determines if a client switch is necessary and if so, performs the switch.
    /// </summary>
    public interface IClientSwitcher
    {
        /// <summary>
        /// Uses the log-on result for the target server; ct can cancel the switch.
        /// </summary>
        Task<ClientSwitchResultCode> SwitchClientAsync(ServerData serverToLogonTo, LogOnResult logOnResult, CancellationToken ct);
    }
}
