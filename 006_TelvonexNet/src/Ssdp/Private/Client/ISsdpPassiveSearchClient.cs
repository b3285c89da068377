/*
 * Disposable SSDP listener, started and stopped explicitly, that raises DeviceFound for devices it
 * sees.
 */
using System;
using Telvonex.Net.Ssdp.Private.Common;

namespace Telvonex.Net.Ssdp.Private.Client
{
    interface ISsdpPassiveSearchClient : IDisposable
    {
        event EventHandler<SsdpDeviceNotifyEventArgs> DeviceFound;

        void StartSearch();
        void StopSearch();
    }
}
