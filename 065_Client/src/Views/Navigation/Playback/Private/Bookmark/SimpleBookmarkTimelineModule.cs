/*
 * Concrete bookmark timeline module exposed as ISimpleBookmarkTimelineModule, adding nothing to
 * the base behaviour.
 */
using Telvonex.Core.DependencyInjection;
using Client.Common.Cache.Bookmark;

namespace Client.Views.Navigation.Playback.Private.Bookmark
{
    internal class SimpleBookmarkTimelineModule : BookmarkTimelineModuleBase, ISimpleBookmarkTimelineModule
    {
        public SimpleBookmarkTimelineModule(IBookmarkCacheService bookmarkCacheService)
            : base(bookmarkCacheService)
        {
        }
    }
}
