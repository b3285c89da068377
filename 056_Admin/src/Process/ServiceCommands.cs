/*
 * Controls the Windows service through a console executable rather than directly. Start, Stop,
 * Restart and Save each launch the executable named in the admin configuration via ServiceProcess,
 * passing either a fixed switch or arguments built from the settings. The outcome arrives later
 * through the callback. GetServiceStatus instead asks the Service Control Manager for the service
 * whose name equals the product name.
 */
using System;
using System.ServiceProcess;
using Admin.Data;
using Telvonex.Core.DependencyInjection;
using CA.Core.ApplicationSettings;
using JetBrains.Annotations;

namespace Admin.Process
{
    [SingleInstance]
    public class ServiceCommands : IServiceCommands
    {
        /// <summary>
        /// Each switch is passed as the entire argument string of the console executable.
        /// </summary>
        private static readonly string StartArg = "--start";
        private static readonly string StopArg = "--stop";
        private static readonly string RestartArg = "--restart";
        private IAdminConfiguration adminConfiguration;

        public ServiceCommands(IAdminConfiguration adminConfiguration)
        {
            this.adminConfiguration = adminConfiguration;
        }

        public ServiceControllerStatus GetServiceStatus()
        {
            var productName = SettingsService.Get<IProductInformation>().ProductName;
            var serviceControllerArray = ServiceController.GetServices();
            foreach (var serviceController in serviceControllerArray)
            {
                // The service is matched by exact, case-sensitive equality with the product name.
                if (serviceController.ServiceName == productName)
                {
                    return serviceController.Status;
                }
            }

            // When no service matches, Stopped is reported, so a missing service looks the same as
            // a stopped one to callers such as ServiceStatus.
            Telvonex.Core.Logging.Log.Warn("Could not get service status. Returns status Stopped.");
            return ServiceControllerStatus.Stopped;
        }

        public void Start(EventHandler<ServiceProcessEventArgs> callback)
        {
            // Returns as soon as the launch is queued; the callback is raised after the console
            // process exits.
            Admin.Process.ServiceProcess.Start(adminConfiguration.ConsoleConfiguration.ConsoleName, StartArg, callback);
        }

        public void Stop(EventHandler<ServiceProcessEventArgs> callback)
        {
            Admin.Process.ServiceProcess.Start(adminConfiguration.ConsoleConfiguration.ConsoleName, StopArg, callback);
        }

        public void Restart(EventHandler<ServiceProcessEventArgs> callback)
        {
            Admin.Process.ServiceProcess.Start(adminConfiguration.ConsoleConfiguration.ConsoleName, RestartArg, callback);
        }

        /// <summary>
        /// webServiceSettings may be null and is passed unchanged to BuildConsoleParameters, which
        /// produces the whole argument string.
        /// </summary>
        public void Save(ServerSettings serverSettings, [CanBeNull] WebServiceSettings webServiceSettings, EventHandler<ServiceProcessEventArgs> callback)
        {
            var args = adminConfiguration.ConsoleConfiguration.BuildConsoleParameters(serverSettings, webServiceSettings);
            Telvonex.Core.Logging.Log.Debug($"Console arguments: {args}" );
            Admin.Process.ServiceProcess.Start(adminConfiguration.ConsoleConfiguration.ConsoleName, args, callback);
        }
    }
}
