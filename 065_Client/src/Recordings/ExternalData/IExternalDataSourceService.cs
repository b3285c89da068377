/*
 * Declares an asynchronous fetch of the external data sources, returned as a modifiable list of
 * models.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Client.Configuration.Devices.ExternalDataManagement;

namespace Client.Recordings.ExternalData
{
    public interface IExternalDataSourceService
    {
        Task<List<ExternalDataSourceModel>> GetExternalDataSourcesAsync();
    }
}
