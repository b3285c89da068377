/*
 * Starts, stops or toggles manual recording on a server, identified by camera database id; start
 * and stop also accept a list of cameras.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;

namespace Client.Configuration.Cameras.Record
{
    public interface IManualRecorderService
    {
        Task StartAsync(ServerId serverId, int cameraDatabaseId);
        Task StartAsync(ServerId serverId, IList<int> cameraDatabaseIdList);
        Task StopAsync(ServerId serverId, int cameraDatabaseId);
        Task StopAsync(ServerId serverId, IList<int> cameraDatabaseIdList);
        Task ToggleStartStopAsync(ServerId serverId, int cameraDatabaseId);
    }
}
