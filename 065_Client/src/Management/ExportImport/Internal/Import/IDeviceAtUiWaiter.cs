/*
 * Waits asynchronously, and can be cancelled, until devices with the given MAC addresses show up
 * in the client UI.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Client.Management.ExportImport.Internal.Import
{
    public interface IDeviceAtUiWaiter
    {
        Task WaitUntilDevicesShowUpInClientUiAsync(List<string> macAddresses, CancellationToken ct);
    }
}
