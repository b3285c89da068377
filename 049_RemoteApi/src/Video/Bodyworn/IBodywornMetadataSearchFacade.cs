namespace WindowsClientApi.Video.Bodyworn
{
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;

    using WindowsClientApi.Common;

    /// <summary>
    /// The body worn metadata recorded by cameras (the older generation of
    /// VideoSourceHandling.Bodyworn.IBodyWornMetadataSearchFacade: one category text per activation).
    /// </summary>
    [ServiceContract]
    public interface IBodywornMetadataSearchFacade
    {
        Task<IList<BodywornMetadataInfoDto>> GetBodywornMetadataAsync(IList<IdDto> cameraIds, CancellationToken ct);
    }
}
