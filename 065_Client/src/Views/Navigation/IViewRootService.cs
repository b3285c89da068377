using System;

namespace Client.Views.Navigation
{
    /// <summary>
    /// This interface describes how a updatenotifier pushes updated layouts to the client
    /// </summary>
    public interface IViewRootService
    {
        /// <summary>
        /// Holds the root of the view tree as pushed from the server and announces each
        /// replacement.
        /// </summary>
        event EventHandler<EventArgs> ViewRootUpdated;

        /// <summary>
        /// Replaced as a whole on update; read it again after ViewRootUpdated instead of caching
        /// it.
        /// </summary>
        ViewItemModel Root { get; }

        /// <summary>
        /// Lets callers check whether the pushed layouts have been applied yet before they read
        /// Root.
        /// </summary>
        bool IsFlushed { get; }

        /// <summary>
        /// Subscribe and Unsubscribe are a pair; updates arrive only between them.
        /// </summary>
        void Subscribe();

        void Unsubscribe();
    }
}
