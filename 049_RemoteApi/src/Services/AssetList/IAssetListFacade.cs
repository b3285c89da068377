using WindowsClientApi.Common.ServerManagement;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;

namespace WindowsClientApi.Services.AssetList
{
    /// <summary>
    /// What the asset list export asks the servers for: the number of devices on each server and a description of
    /// every device and server.
    /// </summary>
    [ServiceContract]
    public interface IAssetListFacade
    {
        Task<IEnumerable<int>> GetDeviceCountAsync(IEnumerable<ServerIdDto> serverIds);

        Task<IEnumerable<ItemDescriptionDto>> GetAllItemDescriptionDtosAsync(IEnumerable<ServerIdDto> serverIds);
    }
}
