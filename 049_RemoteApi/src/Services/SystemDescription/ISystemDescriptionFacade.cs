/*
 * Declares one call that takes several server ids at once and returns all their item descriptions
 * as one flat sequence.
 */
using WindowsClientApi.Common.ServerManagement;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;


namespace WindowsClientApi.Services.SystemDescription
{
    [ServiceContract]
    public interface ISystemDescriptionFacade
    {
        Task<IEnumerable<ItemDescriptionDto>> GetAllItemDescriptionDtosAsync(IEnumerable<ServerIdDto> serverId);
    }
}
