/*
 * Builds an ExternalDataSource from a server's external data source response DTO and the server
 * name given by the caller, copying the DTO's fields across one to one.
 */
using Telvonex.ClientCommunication.Servers;
using Client.Common.Cache.ExternalData.Data;
using WindowsClientApi.Common;
using WindowsClientApi.VideoSourceHandling.ExternalData.Management;

namespace Client.Common.Cache.ExternalData.Private
{
    internal static class Converter
    {
        public static ExternalDataSource ConvertDtoToExternalDataSource
            (GetExternalDataSourceResponseDto dto, string serverName)
        {
            // The DTO is cast to its Dto base to read ServerId, and that value is then cast to the
            // ServerId type.
            return new ExternalDataSource(dto.SourceId, (ServerId)((Dto)dto).ServerId, serverName, dto.SourceKey, dto.Name, dto.GroupNames, dto.ComponentId);
        }
    }
}
