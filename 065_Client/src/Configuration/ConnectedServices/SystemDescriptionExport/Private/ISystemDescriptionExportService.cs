using System.Collections.Generic;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Client.Configuration.ConnectedServices.SystemDescriptionExport.Private.Json;

namespace Client.Configuration.ConnectedServices.SystemDescriptionExport.Private
{
    /// <summary>
    /// The product data of the servers for the system description export: of those connected (asked from each
    /// server) and of those unreachable (from what the client knows).
    /// </summary>
    public interface ISystemDescriptionExportService
    {
        int GetNumberOfUnreachableServers();

        Task<IEnumerable<ProductData>> GetConnectedServersProductDataAsync();

        IEnumerable<ProductData> GetUnreachableServersProductData();

        IEnumerable<ServerId> GetConnectedServerIds();
    }
}
