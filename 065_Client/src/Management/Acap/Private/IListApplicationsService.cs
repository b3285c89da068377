namespace Client.Management.Acap.Private;

using System.Collections.Generic;
using System.Threading.Tasks;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Acap;
using System.Threading;

/// <summary>
/// Lists applications for a list of device ids, returning device application DTOs, cancellable.
/// </summary>
internal interface IListApplicationsService
{
    Task<IReadOnlyList<DeviceAcapsDto>> ListApplicationsAsync(IReadOnlyList<IdDto> devices, CancellationToken ct);

}
