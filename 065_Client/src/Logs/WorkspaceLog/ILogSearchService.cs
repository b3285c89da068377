/*
 * Defines the contract for searching one server's logs within a time interval, reporting results
 * piecemeal through a partial-result sink.
 */
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Threading;
using Client.Common.UI.Controls.DateTimePicker;

namespace Client.Logs.WorkspaceLog
{
    public interface ILogSearchService
    {
        Task SearchAsync(ServerId serverId, DateTimeInterval searchInterval, IPartialResult<LogAlarmResult> partialResult, CancellationToken ct);
    }
}
