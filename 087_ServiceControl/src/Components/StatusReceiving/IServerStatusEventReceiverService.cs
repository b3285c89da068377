using System;

namespace ServiceControl.Components.StatusReceiving
{
    /// <summary>
    /// Receives the server's UDP status messages and raises them as events (ServerStatusEventReceiverService).
    /// </summary>
    public interface IServerStatusEventReceiverService
    {
        event EventHandler<UpgradeStatusEventArgs> UpgradeStatusChanged;
        event EventHandler<IncomingPortsBlockedEventArgs> IncomingPortsBlocked;
        event EventHandler<ServerCertificateValidationEventArgs> ServerCertificateValidation;
        void StartReceiving();
    }
}
