/*
 * Event arguments that carry one CacheType value, which is set once by the constructor.
 */
using System;
using Client.Application;

namespace Client.Application.DeepLinks
{
    public class CacheTypeEventArgs : EventArgs
    {
        public CacheTypeEventArgs(CacheType cacheType)
        {
            this.CacheType = cacheType;
        }

        /// <summary>
        /// Get-only, so handlers receiving these arguments cannot replace the value.
        /// </summary>
        public CacheType CacheType { get; }
    }
}
