/*
 * Gathers product data for an asset list export. Connected servers are queried asynchronously,
 * while unreachable servers are counted and listed synchronously.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Client.Application.AssetListExport.Private.Json;

namespace Client.Application.AssetListExport;

public interface IAssetListExportService
{
    int GetNumberOfUnreachableServers();
    /// <summary>
    /// The nullable return means the desktop terminal product data may be absent.
    /// </summary>
    ProductData? TryGetDesktopTerminalProductData();
    Task<int> GetConnectedServersProductCountAsync();
    Task<IEnumerable<ProductData>> GetConnectedServersProductDataAsync();
    IEnumerable<ProductData> GetUnreachableServersProductData();
    IEnumerable<ServerId> GetConnectedServerIds();
}
