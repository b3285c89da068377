namespace Client.LiveView.Views.Data
{
    using System.Collections.Generic;
    using System.Linq;
    using Client.Common;
    using Client.Common.Cache.Views;
    using Telvonex.ClientCommunication.Prism;

    /// <summary>
    /// The services shared with the views (decoders, forced quality settings) take the view cache's
    /// Client.Views.Data frames; a live view frame stands for the cached frame with the same database
    /// id on the same server.
    /// </summary>
    internal static class CachedViewFrames
    {
        /// <summary>
        /// Null for a frame that is not saved (no id) or not in the view cache.
        /// </summary>
        public static Client.Views.Data.ViewFrame Find(ViewFrame viewFrame)
        {
            if (viewFrame?.Id == null)
            {
                return null;
            }

            return ServiceLocator.Get<IViewCacheService>().FindView(new ViewId(viewFrame.Id.Value, viewFrame.ServerId));
        }

        /// <summary>
        /// The cached frame as a list: empty when <see cref="Find"/> finds none.
        /// </summary>
        public static IEnumerable<Client.Views.Data.ViewFrame> FindAll(ViewFrame viewFrame)
        {
            var cached = Find(viewFrame);
            return cached == null ? Enumerable.Empty<Client.Views.Data.ViewFrame>() : new[] { cached };
        }
    }
}
