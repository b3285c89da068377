using System.Threading.Tasks;

namespace Client.Common.Cache
{
    /// <summary>
    /// Cache for a single server.
    /// </summary>
    public interface IBaseCache
    {
        /// <summary>
        /// When true, the cache fills itself as soon as it is started.
        /// </summary>
        bool UpdateOnStart { get; }

        bool HasBeenFlushed { get; }

        void StartUpdating();

        void StopUpdating();

        void Clear();

        void UpdateAll();

        /// <summary>
        /// Completes when the first flush is done, so await it before reading the data.
        /// </summary>
        Task WaitForFirstFlushAsync();

        /// <summary>
        /// Asks for a flush to run, without waiting for it.
        /// </summary>
        void RequestFlush();
    }
}
