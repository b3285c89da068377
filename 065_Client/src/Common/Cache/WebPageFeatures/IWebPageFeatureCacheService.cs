using Client.Common.Cache.WebPageFeatures.Data;
using System;
using System.Collections.Generic;

namespace Client.Common.Cache.WebPageFeatures
{
    public interface IWebPageFeatureCacheService : IAggregatedCacheService
    {
        event EventHandler<WebPageFeaturesEventArgs> WebPageFeaturesAdded;

        event EventHandler<WebPageFeaturesEventArgs> WebPageFeaturesUpdated;

        event EventHandler<WebPageFeaturesEventArgs> WebPageFeaturesRemoved;

        IReadOnlyList<WebPageFeature> GetWebPageFeatures(Func<WebPageId, bool> filter = null);
    }
}
