namespace WindowsClientApi.Video.ExternalEvents.Management
{
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.Threading.Tasks;

    using WindowsClientApi.Common;

    /// <summary>
    /// Which views the external event sources point at.
    /// </summary>
    [ServiceContract]
    public interface IExternalEventManagementFacade
    {
        Task<bool> IsViewsInUseAsync(IReadOnlyList<IdDto> viewIds);
    }
}
