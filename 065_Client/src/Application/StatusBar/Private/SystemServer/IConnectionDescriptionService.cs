/*
 * Provides a connection status description and an event raised when the status changes.
 */
namespace Client.Application.StatusBar.Private.SystemServer
{
    using System;

    internal interface IConnectionDescriptionService
    {
        event EventHandler ConnectionStatusChanged;
        
        string GetConnectionStatusDescription();
    }
}
