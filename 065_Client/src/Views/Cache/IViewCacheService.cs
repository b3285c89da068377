using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.ClientCommunication.Servers;
using Client.Common;
using Client.Common.Cameras.Data;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.Process;

namespace Client.Views.Cache {
    /// <summary>
    /// This service is used to handle a cache of all views on the server.
    /// The service uses a ping mechanism to check that the connection to the server is still up.
    /// If there is no connection the session to the server is flushed, this is done to indicate
    /// that the data is not up to date. When the client can make a connection again the all data
    /// for the server is recreated.
    /// </summary>
    public interface IViewCacheService {
        /// <summary>
        /// Occurs when [flush performed].
        /// </summary>
        event EventHandler<FlushPerformedEventArgs> FlushPerformed;

        /// <summary>
        /// Gets the roots.
        /// </summary>
        IList<RootViewFrame> Roots { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is flushed.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is flushed; otherwise, <c>false</c>.
        /// </value>
        bool IsFlushed { get; }

        /// <summary>
        /// This method is used to start the server ping and also to add all views to the cache.
        /// </summary>
        void Start();

        /// <summary>
        /// This method is used to stop the server ping and also to flush all views from the cache.
        /// </summary>
        void Stop();

        /// <summary>
        /// Gets the server root.
        /// </summary>
        /// <param name="serverId">The server id.</param>
        /// <returns>System.Nullable&lt;RootViewFrame&gt;.</returns>
        RootViewFrame GetServerRoot(ServerId serverId);

        /// <summary>
        /// Clears this cache from views.
        /// </summary>
        void Clear();
    }
}
