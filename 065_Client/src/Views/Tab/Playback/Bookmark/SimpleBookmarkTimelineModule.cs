/*
 * The concrete bookmark timeline module, registered as ISimpleBookmarkTimelineModule; it adds
 * nothing to the base class and passes the bookmark cache service straight through.
 */
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.UIDispatcher;
using Client.Common.UI.Controls.TimeLine;
using System.Collections.Concurrent;
using Telvonex.ClientCommunication.Servers;
using Client.Common;
using Client.Common.Cache.Bookmark;
using Client.Common.Snapshots;
using WindowsClientApi.Video.RecordingSnapshot;

namespace Client.Views.Tab.Playback.Bookmark;

internal class SimpleBookmarkTimelineModule : BookmarkTimelineModuleBase, ISimpleBookmarkTimelineModule
{
    public SimpleBookmarkTimelineModule(IBookmarkCacheService bookmarkCacheService)
        : base(bookmarkCacheService)
    {
    }
}
