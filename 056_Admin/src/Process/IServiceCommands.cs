/*
 * Contract for reading the Windows service status and for starting, stopping or restarting the
 * service or saving settings, with each action reporting its result asynchronously through the
 * callback it is given.
 */
using System;
using System.ServiceProcess;
using Admin.Data;

namespace Admin.Process
{
    public interface IServiceCommands
    {
        ServiceControllerStatus GetServiceStatus();
        void Start(EventHandler<ServiceProcessEventArgs> callback);
        void Stop(EventHandler<ServiceProcessEventArgs> callback);
        void Restart(EventHandler<ServiceProcessEventArgs> callback);
        void Save(ServerSettings serverSettings, WebServiceSettings webServiceSettings, EventHandler<ServiceProcessEventArgs> callback);
    }
}
