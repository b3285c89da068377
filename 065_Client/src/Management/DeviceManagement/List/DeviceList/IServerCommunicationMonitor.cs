/*
 * Declares a flag for communication with any server, an event for when it changes, and calls that
 * raise or lower a count of open requests.
 */
using System;

namespace Client.Management.DeviceManagement.List.DeviceList
{
    public interface IServerCommunicationMonitor
    {
        event EventHandler<EventArgs> IsCommunicatingWithAnyServerChanged;

        public bool IsCommunicatingWithAnyServer
        {
            get;
        }

        public void IncrementOpenServerRequests();

        public void DecrementOpenServerRequests();
    }
}
