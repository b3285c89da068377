/*
 * WCF service contract that requests snapshots from several cameras in one cancellable call with a
 * preferred ResolutionDto. Each returned SnapshotDto carries its CameraIdDto, so images can be
 * matched to the requested cameras.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using Telvonex.PrirorioApi.Video.CameraCore.Dtos;
using Telvonex.PrirorioApi.Video.Snapshots.Dtos;

namespace Telvonex.PrirorioApi.Video.Snapshots
{
    [ServiceContract]
    public interface ISnapshotFacade
    {
        Task<GetSnapshotRspDto> GetSnapshotAsync(IEnumerable<CameraIdDto> cameraIds,
                                                 ResolutionDto preferredResolution,
                                                 System.Threading.CancellationToken ct);
    }
}
