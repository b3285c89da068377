using System;
using System.Collections.Generic;
using System.ServiceProcess;
using System.Threading.Tasks;
using ServiceControl.Components.StatusReceiving;

namespace ServiceControl.Process
{
    /// <summary>
    /// A Windows service's state, polled, with the server's upgrade, blocked-port and certificate events (ServiceStatus).
    /// </summary>
    public interface IServiceStatus
    {
        event EventHandler StatusChanged;
        event EventHandler<UpgradeStatusEventArgs> UpgradeStatusChanged;
        event EventHandler<IncomingPortsBlockedEventArgs> IncomingPortsBlocked;
        event EventHandler<ServerCertificateValidationEventArgs> ServerCertificateExpiration;
        ServiceControllerStatus CurrentStatus { get; set; }
        UpgradeStatus CurrentUpgradeStatus { get; }
        IEnumerable<UpgradeStatus> UpgradeProgress { get; }
        Task WaitForStatusAsync(ServiceControllerStatus desiredStatus);
        void Initialize();
    }
}
