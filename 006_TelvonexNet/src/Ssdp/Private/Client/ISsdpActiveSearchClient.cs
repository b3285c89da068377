/*
 * Disposable SSDP client that runs a cancellable search and raises DeviceFound for devices it
 * finds.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Net.Ssdp.Private.Client
{
    interface ISsdpActiveSearchClient : IDisposable
    {
        event EventHandler<SsdpDeviceNotifyEventArgs> DeviceFound;

        Task SearchAsync(CancellationToken cancellationToken);
    }
}
