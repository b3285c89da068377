using System;

namespace Client.Application.SingleInstance
{
    /// <summary>
    /// Makes sure only one instance of the client runs at a time.
    /// </summary>
    public interface ISingleInstanceService : IDisposable
    {
        /// <summary>
        /// Releases ownership so that another instance can start, for example before a restart.
        /// </summary>
        void ReleaseOwnership();
    }
}
