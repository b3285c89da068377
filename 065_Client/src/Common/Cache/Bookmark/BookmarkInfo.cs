/*
 * Represents a bookmark as a timeline icon with observable properties. It is built either from a
 * server bookmark DTO or from an export-request icon on a camera. Properties are stored and read
 * by name through the base Get/Set. Setting Time also sets LocalTime, and both setters check the
 * DateTime kind. Reading Snapshot with no stored image starts a background fetch through the
 * snapshot service that later stores the image under "Snapshot", so the first read returns null.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Text;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Components.Fonts;
using Telvonex.UI.Mvvm;
using Client.Common.Cameras.Data;
using Client.Common.UI;
using Client.Common.UI.Controls.TimeLine;
using Client.Common.UI.UIHelpers;
using Client.Themes;
using Client.Views.Tab.Playback;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Bookmarks;

namespace Client.Common.Cache.Bookmark;

/// <summary>
/// The client Dto for a bookmark.
/// </summary>
public class BookmarkInfo : TimelineIcon, IFilterable, IEquatable<BookmarkInfo>
{
	private readonly IRecordingInformationSnapshotService bookmarkSnapshotService;

	/// <summary>
	/// Builds from a server DTO; dto.Time must be UTC, because it is assigned through the Time
	/// setter, which requires that kind.
	/// </summary>
	public BookmarkInfo(IThemeImageCache themeImageCache, IRecordingInformationSnapshotService bookmarkSnapshotService, BookmarkDto dto)
		: base(dto.Id, dto.Version, dto.ServerId, new CameraId(dto.CameraId, dto.ServerId), FilterKey, dto.Time, themeImageCache.GetCachedImage(Client.Themes.StyleKeys.AcsImageKeys.AcsBookmarkMark), new Size(7.0, 9.0), TimelineIcons.BookmarkIconUnicodeString)
	{
		this.bookmarkSnapshotService = bookmarkSnapshotService;
		Name = dto.Name;
		Description = dto.Description;
		CreationDate = dto.CreationDate;
		// Assigning through the property also fills LocalTime, which the base constructor alone
		// does not set here.
		Time = dto.Time;
		IsRecordingLocked = dto.RecordingLock;
		SequenceId = dto.RecordingSequenceId;
		ToolTipViewType = typeof(BookmarkToolTipView);
	}

	/// <summary>
	/// Builds from an export-request icon; id and version are passed as 0, and SequenceId is never
	/// assigned.
	/// </summary>
	public BookmarkInfo(IThemeImageCache themeImageCache, ExportRequestTimelineIconDto timelineIconDto, CameraModel cameraModel)
		: base(new int?(0), new int?(0), cameraModel.ServerId, new CameraId(cameraModel.Id, cameraModel.ServerId), FilterKey, timelineIconDto.Position, themeImageCache.GetCachedImage(Client.Themes.StyleKeys.AcsImageKeys.AcsBookmarkMark), new Size(7.0, 9.0), TimelineIcons.BookmarkIconUnicodeString)
	{
		Name = timelineIconDto.Name;
		Description = timelineIconDto.Description;
		CreationDate = timelineIconDto.CreationDate;
		Time = timelineIconDto.Position;
		IsRecordingLocked = timelineIconDto.IsRecordingLocked;
		ToolTipViewType = typeof(BookmarkToolTipView);
	}

	/// <summary>
	/// Passed to the base as the filter category in both constructors.
	/// </summary>
	public static string FilterKey => "Bookmarks";

	/// <summary>
	/// The recording sequence the bookmark was set in (0 for an export request icon).
	/// </summary>
	public int SequenceId { get; }

	public string Name
	{
		get
		{
			return Get<string>("Name");
		}
		set
		{
			Set<string>(value, "Name");
		}
	}

	public string Description
	{
		get
		{
			return Get<string>("Description");
		}
		set
		{
			Set<string>(value, "Description");
		}
	}

	public DateTime CreationDate
	{
		get
		{
			return Get<DateTime>("CreationDate");
		}
		set
		{
			Set<DateTime>(value, "CreationDate");
		}
	}
	/// <summary>
	/// UTC time
	/// </summary>
	public DateTime Time
	{
		get
		{
			return Get<DateTime>("Time");
		}
		set
		{
			// LocalTime is written before Time, so once Time is stored both agree; for example,
			// 12:00 UTC in a UTC+2 zone gives a LocalTime of 14:00.
			Parameter.Requires(value.Kind == DateTimeKind.Utc);
			LocalTime = value.ToLocalTime();
			Set<DateTime>(value, "Time");
		}
	}
	public DateTime LocalTime
	{
		get
		{
			return Get<DateTime>("LocalTime");
		}
		set
		{
			// ToLocalTime returns Local kind, so the value coming from the Time setter always
			// passes this check.
			Parameter.Requires(value.Kind == DateTimeKind.Local);
			Set<DateTime>(value, "LocalTime");
		}
	}

	public bool IsRecordingLocked
	{
		get
		{
			return Get<bool>("IsRecordingLocked");
		}
		set
		{
			Set<bool>(value, "IsRecordingLocked");
		}
	}

	public bool IsLoading
	{
		get
		{
			return Get<bool>("IsLoading");
		}
		set
		{
			Set<bool>(value, "IsLoading");
		}
	}

	public ImageSource Snapshot
	{
		get
		{
			// The value read here is what gets returned, so the read that triggers a fetch still
			// returns null; later reads see the image once it is stored.
			ImageSource imageSource = Get<ImageSource>("Snapshot");
			if (imageSource == null)
			{
				UpdateSnapshot();
			}
			return imageSource;
		}
	}

	public override string ToString()
	{
		return Txt.I($"{Name} - {Time.LogFormat()}");
	}

	public bool Equals(BookmarkInfo other)
	{
		if ((object)other == null)
		{
			return false;
		}
		if ((object)this == other)
		{
			return true;
		}
		// SequenceId, LocalTime, IsLoading and Snapshot are not compared; LocalTime is derived
		// from Time anyway.
		if (object.Equals(Id, other.Id) && string.Equals(Name, other.Name, StringComparison.Ordinal) && string.Equals(Description, other.Description, StringComparison.Ordinal))
		{
			if (Time.Equals(other.Time))
			{
				if (CreationDate.Equals(other.CreationDate) && object.Equals(CameraId, other.CameraId))
				{
					return IsRecordingLocked == other.IsRecordingLocked;
				}
				return false;
			}
			return false;
		}
		return false;
	}

	public override bool Equals(object obj)
	{
		if (obj == null)
		{
			return false;
		}
		if ((object)this == obj)
		{
			return true;
		}
		if (obj.GetType() != GetType())
		{
			return false;
		}
		return Equals((BookmarkInfo)obj);
	}

	public override int GetHashCode()
	{
		// Uses the same seven values as Equals, so equal instances produce equal hashes.
		return HashCode.Combine<int?, string, string, DateTime, DateTime, CameraId, bool>(Id, Name, Description, Time, CreationDate, CameraId, IsRecordingLocked);
	}

	public object[] GetFilterableObjects()
	{
		// Both times are converted to local and formatted with the current culture, so filter text
		// depends on the user's time zone and culture.
		object[] result = new object[4]
		{
			Name,
			Description,
			Time.ToLocalTime().ToString(CultureInfo.CurrentCulture),
			CreationDate.ToLocalTime().ToString(CultureInfo.CurrentCulture)
		};
		return result;
	}

	protected override bool UpdateObject(DatabaseModel model, object parameter)
	{
		// The base update runs first, but its result is returned only when the model is a
		// BookmarkInfo; otherwise the result is false.
		bool result = base.UpdateObject(model, parameter);
		if (!(model is BookmarkInfo bookmarkInfo))
		{
			return false;
		}
		CameraId = bookmarkInfo.CameraId;
		Name = bookmarkInfo.Name;
		Description = bookmarkInfo.Description;
		CreationDate = bookmarkInfo.CreationDate;
		// Goes through the Time setter so LocalTime is refreshed along with it.
		Time = bookmarkInfo.Time;
		IsRecordingLocked = bookmarkInfo.IsRecordingLocked;
		return result;
	}

	private void UpdateSnapshot()
	{
		// Keeps repeated Snapshot reads from starting another fetch while one is pending.
		if (IsLoading)
		{
			return;
		}
		IsLoading = true;
		Task.Run(async delegate
		{
			try
			{
				// Requests the image by camera database id, server and bookmark time, with no
				// cancellation.
				Set<BitmapSource>(await bookmarkSnapshotService.GetSnapshotAsync(CameraId.DatabaseId, ServerId, Time, CancellationToken.None), "Snapshot");
			}
			catch (Exception exception) when (exception.IsNotFatal())
			{
				// On a non-fatal failure, Snapshot stays null, so a later read tries again once
				// IsLoading is cleared.
				Log.Info("Unable to fetch bookmark snapshot");
			}
			finally
			{
				IsLoading = false;
			}
		}).CrashOnFaulted();
	}
}
