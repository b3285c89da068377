/*
 * Disposable SSDP presence service that raises DeviceHello and DeviceBye events.
 * StartPassiveSearch begins passive searching. StartActiveSearchAsync runs a cancellable active
 * search that reports DevicePresenceEventArgs into a partial result.
 */
using System;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Threading;
using JetBrains.Annotations;

namespace Telvonex.Net.Ssdp
{
    public interface ISsdpDevicePresenceService : IDisposable
    {
        [PublicAPI]
        event EventHandler<DevicePresenceEventArgs> DeviceHello;

        [PublicAPI]
        event EventHandler<DevicePresenceEventArgs> DeviceBye;

        [PublicAPI]
        void StartPassiveSearch();

        [PublicAPI]
        Task StartActiveSearchAsync(
            [NotNull] IPartialResult<DevicePresenceEventArgs> progress,
            CancellationToken ct);
    }
}
