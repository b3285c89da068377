using System;

namespace Client.Common.Cache.ComponentWebPages
{
    /// <summary>
    /// Icons of web pages.
    /// </summary>
    public interface IIconCacheService
    {
        /// <summary>
        /// Raised after the icons have been updated.
        /// </summary>
        event EventHandler IconsUpdated;
        void Clear();

        void Start();

        void Stop();
    }
}
