using System.Collections.Generic;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Client.Application.Alarms.Private.UI;

namespace Client.Application.Alarms.Private.Communication
{
    /// <summary>
    /// Interface for <see cref="UnacknowledgedAlarmsService"/>.
    /// </summary>
    public interface IUnacknowledgedAlarmsService
    {
        /// <summary>
        /// Reads the latest unacknowledged alarms.
        /// </summary>
        /// <param name="serverId">The server id <see cref="ServerId"/>.</param>
        /// <returns>The latest unacknowledged alarms <see cref="IReadOnlyList{AlarmLogItemViewModel}"/>.</returns>
        Task<IReadOnlyList<AlarmLogItemViewModel>> GetLatestUnacknowledgedAlarmsAsync(ServerId serverId);
    }
}
