using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Threading;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Client.Application.LogOn.Services
{
    /// <summary>
    /// Logs on to servers and logs off from them, for one server, a selected subset or all of them.
    /// </summary>
    public interface ILogOnService
    {
        bool IsLoggingOut { get; }

        Task<LogOnResult> LogOnAsync(ServerConnectData serverConnectData, CancellationToken ct);

        /// <summary>
        /// Results come in per server through the partial result, so one failed server does not
        /// hide the others.
        /// </summary>
        Task LogOnAsync(IList<ServerConnectData> servers, ServerId selectedServerId, IPartialResult<LogOnResult> partialResult, CancellationToken ct);

        Task<LogOnResult> RetryLogOnAsync(ServerConnectData serverConnectData);

        /// <summary>
        /// Returns false when log off did not finish for every server.
        /// </summary>
        Task<bool> TryLogOffAllAsync(IViewModelBase owner, IProgressViewModel model);

        Task<bool> TryLogOffAsync(IViewModelBase owner, IProgressViewModel model, IList<ServerId> serverIds);

        /// <summary>
        /// Logs off with no owner or progress model, so no dialog can be shown.
        /// </summary>
        Task<bool> TryLogOffSilentlyAsync(IList<ServerId> serverIds);
    }
}
