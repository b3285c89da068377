namespace WindowsClientApi.VideoSourceHandling.Bodyworn
{
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;

    using WindowsClientApi.Common;

    /// <summary>
    /// The body worn metadata recorded by cameras.
    /// </summary>
    [ServiceContract]
    public interface IBodyWornMetadataSearchFacade
    {
        Task<IReadOnlyList<BodyWornMetadataInfoDto>> GetBodyWornMetadataAsync(IReadOnlyList<IdDto> cameraIds, CancellationToken ct);
    }
}
