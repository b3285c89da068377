using Telvonex.ClientCommunication.Servers;
using System;

namespace Client.Common.Cache.ExternalData
{
    /// <summary>
    /// Image data for external data entries, cached per server and image address.
    /// </summary>
    public interface IExternalDataImageCacheService : IAggregatedCacheService
    {
        /// <summary>
        /// An existing entry with the same key is replaced.
        /// </summary>
        void AddOrUpdate((ServerId ServerId, Uri ImageUri) key, byte[] imageData);

        /// <summary>
        /// Returns false when the image has not been cached.
        /// </summary>
        bool TryGetValue((ServerId ServerId, Uri ImageUri) key, out byte[] imageData);
    }
}
