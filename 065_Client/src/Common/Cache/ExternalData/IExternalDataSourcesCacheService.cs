using Client.Common.Cache.ExternalData.Data;
using System;
using System.Collections.Generic;

namespace Client.Common.Cache.ExternalData
{
    /// <summary>
    /// External data sources from all servers.
    /// </summary>
    public interface IExternalDataSourcesCacheService : IAggregatedCacheService
    {
        event EventHandler<ExternalDataSourcesEventArgs> ExternalDataSourcesChanged;

        /// <summary>
        /// True when at least one source exists.
        /// </summary>
        bool HasExternalDataSources();

        /// <summary>
        /// A null filter returns every source.
        /// </summary>
        IReadOnlyList<ExternalDataSource> GetExternalDataSources(Func<ExternalDataSource, bool> filter = null);
    }
}
