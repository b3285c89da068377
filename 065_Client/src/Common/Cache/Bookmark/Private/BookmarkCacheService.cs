/*
 * Keeps one observable collection of bookmarks from all servers. Start subscribes to
 * bookmark-change and event-category messages, and Stop removes the same three subscriptions. A
 * flush reloads one server's bookmarks and merges them. Change messages apply incremental deletes
 * and add-or-updates unless that server is mid-flush. Entries are matched by id plus server id, so
 * an existing BookmarkInfo object is updated in place rather than replaced. The query methods
 * filter by camera, inclusive time range and the camera's playback time limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.Cameras.Data;
using Client.Configuration.Server.UserPermission;
using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Video.Bookmarks;

namespace Client.Common.Cache.Bookmark.Private;

[SingleInstance]
internal class BookmarkCacheService : AggregatedCacheServiceBase, IBookmarkCacheService, IAggregatedCacheService
{
	/// <summary>
	/// Turns a DTO into a BookmarkInfo, used both for new entries and as the update source for
	/// existing ones.
	/// </summary>
	private readonly Func<BookmarkDto, BookmarkInfo> bookmarkInfoProvider;

	private readonly IEventMessenger eventMessenger;

	private readonly IBookmarkFacade bookmarkFacade;

	private readonly ICacheService cacheService;

	public IConcurrentObservableCollection<BookmarkInfo> Bookmarks { get; }

	public BookmarkCacheService(Func<BookmarkDto, BookmarkInfo> bookmarkInfoProvider, IEventMessenger eventMessenger, IServerInformationService serverInformationService, IBookmarkFacade bookmarkFacade, ICacheService cacheService, Func<ServerCacheInfo> cacheInfoProvider)
		: base(serverInformationService, cacheInfoProvider)
	{
		this.bookmarkInfoProvider = bookmarkInfoProvider;
		this.eventMessenger = eventMessenger;
		this.bookmarkFacade = bookmarkFacade;
		this.cacheService = cacheService;
		Bookmarks = new ConcurrentObservableCollection<BookmarkInfo>();
	}

	public override void Clear()
	{
		base.Clear();
		Bookmarks.Clear();
	}

	public override void Start()
	{
		base.Start();
		eventMessenger.Subscribe<BookmarksChangedEventArgs>(new Action<BookmarksChangedEventArgs>(HandleBookmarkChanged));
		eventMessenger.Subscribe<EventCategoriesChangedArgs>(new Action<EventCategoriesChangedArgs>(OnEventCategoriesChanged));
		eventMessenger.Subscribe<EventCategoriesAppliedArgs>(new Action<EventCategoriesAppliedArgs>(OnEventCategoriesApplied));
	}

	public override void Stop()
	{
		base.Stop();
		eventMessenger.Unsubscribe<BookmarksChangedEventArgs>(new Action<BookmarksChangedEventArgs>(HandleBookmarkChanged));
		eventMessenger.Unsubscribe<EventCategoriesChangedArgs>(new Action<EventCategoriesChangedArgs>(OnEventCategoriesChanged));
		eventMessenger.Unsubscribe<EventCategoriesAppliedArgs>(new Action<EventCategoriesAppliedArgs>(OnEventCategoriesApplied));
	}

	public IReadOnlyList<BookmarkInfo> GetBookmarkInfoList(IReadOnlyList<CameraModel> cameras, DateTime start, DateTime end, DateTime utcNow)
	{
		// Only utcNow's kind is checked; start and end are compared directly with the UTC bookmark
		// times.
		Parameter.Requires(utcNow.Kind == DateTimeKind.Utc);
		return Bookmarks.Where((BookmarkInfo b) => IsValidBookmark(cameras, b, start, end, utcNow)).ToList();
	}

	public bool IsValidBookmark(IReadOnlyList<CameraModel> cameras, BookmarkInfo bookmark, DateTime start, DateTime end, DateTime utcNow)
	{
		Parameter.Requires(utcNow.Kind == DateTimeKind.Utc);
		// A bookmark must belong to a listed camera, lie within start and end inclusive, and pass
		// the playback time limit.
		return cameras.Contains((CameraModel c) => bookmark.CameraId == new CameraId(c)) && bookmark.Time >= start && bookmark.Time <= end && IsBookmarkTimeLimitValid(cameras, bookmark, utcNow);
	}

	protected override async Task FlushInternalAsync(ServerId serverId, CancellationToken ct, params object[] parameters)
	{
		// Without bookmark-edit permission, nothing is fetched and this server's cached entries
		// are left as they are.
		if (!cacheService.GetCache<IUserPermissionCache>(serverId).Permissions.CanEditBookmarks)
		{
			return;
		}
		IReadOnlyList<BookmarkDto> data = (await bookmarkFacade.GetBookmarksAsync(serverId, ct)).ToList();
		// Entries matched by a fetched DTO are taken out of this set, and whatever remains is
		// deleted at the end. For example, with cached ids 1, 2, 3 and fetched ids 2, 3, 4: 2 and
		// 3 are updated, 4 is added and 1 is removed.
		HashSet<BookmarkInfo> old = Bookmarks.Where((BookmarkInfo b) => b.CameraId.ServerId == serverId).ToHashSet();
		foreach (BookmarkDto dto in data)
		{
			BookmarkInfo bookmarkInfo = old.FirstOrDefault((BookmarkInfo b) => b.Id == dto.Id && b.CameraId.ServerId == dto.ServerId);
			if (bookmarkInfo != null)
			{
				old.Remove(bookmarkInfo);
				// The existing instance is kept and updated from a freshly built one, so
				// references held elsewhere keep pointing at the live object.
				bookmarkInfo.Update(bookmarkInfoProvider(dto));
			}
			else
			{
				Bookmarks.Add(bookmarkInfoProvider(dto));
			}
		}
		Bookmarks.RemoveAll(old.Contains);
	}

	protected override void OnServerRemoved(ServerId serverId)
	{
		base.OnServerRemoved(serverId);
		Bookmarks.RemoveAll((BookmarkInfo b) => b.CameraId.ServerId == serverId);
	}

	private static bool IsBookmarkTimeLimitValid(IEnumerable<CameraModel> cameras, BookmarkInfo bookmark, DateTime utcNow)
	{
		// Only a camera with playback access and a set limit imposes a limit; if there is no such
		// camera for the bookmark, it passes.
		CameraModel cameraModel = cameras.FirstOrDefault((CameraModel c) => c.UserPrivileges.HasPlaybackAccess && c.UserPrivileges.PlaybackTimeLimit.HasValue && new CameraId(c) == bookmark.CameraId);
		if (cameraModel == null)
		{
			return true;
		}
		// With a 60-minute limit and a bookmark at 10:00 UTC, the bookmark is valid at 10:30 but
		// not at 11:01.
		return bookmark.Time + TimeSpan.FromMinutes(cameraModel.UserPrivileges.PlaybackTimeLimit.Value) >= utcNow;
	}

	private void OnEventCategoriesChanged(EventCategoriesChangedArgs e)
	{
		// A category change or apply triggers a full flush of that server.
		FlushAsync(e.ServerId).CrashOnFaulted();
	}

	private void OnEventCategoriesApplied(EventCategoriesAppliedArgs e)
	{
		FlushAsync(e.ServerId).CrashOnFaulted();
	}

	private void HandleBookmarkChanged(BookmarksChangedEventArgs e)
	{
		// Changes for a server that is flushing are ignored, and the flush's merge decides that
		// server's contents.
		if (IsServerFlushing(e.ServerId))
		{
			return;
		}
		if (e.ElementsToDelete?.Any() ?? false)
		{
			// Removes only entries that have an id, are on the message's server, and whose id is
			// listed.
			Bookmarks.RemoveAll((BookmarkInfo b) => b.Id.HasValue && b.CameraId.ServerId == e.ServerId && e.ElementsToDelete.Contains(b.Id.Value));
		}
		if (e.ElementsToAddOrUpdate == null)
		{
			return;
		}
		foreach (BookmarkDto item in e.ElementsToAddOrUpdate)
		{
			// Uses the same id-and-server match as a flush, but searches the whole collection.
			BookmarkInfo bookmarkInfo = Bookmarks.FirstOrDefault((BookmarkInfo b) => b.Id == item.Id && b.CameraId.ServerId == item.ServerId);
			if (bookmarkInfo != null)
			{
				bookmarkInfo.Update(bookmarkInfoProvider(item));
			}
			else
			{
				Bookmarks.Add(bookmarkInfoProvider(item));
			}
		}
	}
}
