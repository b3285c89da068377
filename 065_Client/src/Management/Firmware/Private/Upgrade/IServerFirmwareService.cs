/*
 * Retrieves firmware from a server in two steps. The Try call starts the retrieval and returns
 * export parameters, and those parameters are the input to RetrieveFirmwaresFromServerAsync.
 */
namespace Client.Management.Firmware.Private.Upgrade
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Client.Common.Firmware;
    using Telvonex.ClientCommunication.Servers;

    internal interface IServerFirmwareService
    {
	    Task<ExportFirmwareParameters> TryStartRetrieveFirmwaresFromServerAsync(IList<FirmwareInfoModel> exportFirmwares, ServerId serverId, CancellationToken ct);

        Task RetrieveFirmwaresFromServerAsync(ExportFirmwareParameters parameters);
    }
}
