/*
 * Wraps a WS-Discovery client in the event-based style. FindAsync starts a search for FindCriteria
 * tagged with a userState object, and CancelAsync takes that same object to pick the search to
 * cancel. ProgressChanged carries WsDiscoveryDeviceEventArgs, and Close shuts the client.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.ServiceModel.Discovery;

namespace Telvonex.Net.Discovery.Private.Protocol.WsDiscovery
{
    interface IWsDiscoveryClient
    {
        event EventHandler<WsDiscoveryDeviceEventArgs> ProgressChanged;

        [SuppressMessage(
            "Telvonex.StyleCop.CodeRules", "AX1005:MethodsNotReturningTasksShouldNotHaveAsyncSuffix",
            Justification = "Exclude framework methods.")
        ]
        void FindAsync(FindCriteria findCriteria, object userState);

        [SuppressMessage(
            "Telvonex.StyleCop.CodeRules", "AX1005:MethodsNotReturningTasksShouldNotHaveAsyncSuffix",
            Justification = "Exclude framework methods.")
        ]
        void CancelAsync(object userState);

        void Close();
    }
}
