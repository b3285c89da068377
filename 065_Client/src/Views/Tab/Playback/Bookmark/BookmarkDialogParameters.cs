/*
 * An immutable bundle of the values needed to open the bookmark dialog, for either editing an
 * existing bookmark or adding a new one. The first constructor carries an existing bookmark's id,
 * version, description and lock state. The second is for a new bookmark and leaves those unset, so
 * IsEditing is false. Both constructors require the time to be UTC.
 */
using System;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;

namespace Client.Views.Tab.Playback.Bookmark;

public class BookmarkDialogParameters
{
    public BookmarkDialogParameters(
        int? bookmarkId,
        int? version,
        int? cameraId,
        ServerId serverId,
        string bookmarkName,
        string description,
        string cameraName,
        DateTime time,
        bool recordingLock,
        bool showLockBookmark,
        bool showSnapshot = true,
        bool useCustomPosition = false)
    {
        // Callers must pass UTC; the view model later converts this value to local time for
        // display.
        Parameter.Requires(time.Kind == DateTimeKind.Utc);
        BookmarkId = bookmarkId;
        Version = version;
        CameraId = cameraId;
        ServerId = serverId;
        BookmarkName = bookmarkName;
        Description = description;
        CameraName = cameraName;
        Time = time;
        RecordingLock = recordingLock;
        ShowLockBookmark = showLockBookmark;
        ShowSnapshot = showSnapshot;
        UseCustomPosition = useCustomPosition;
    }

    /// <summary>
    /// BookmarkId, Version and Description stay null and RecordingLock stays false, so a dialog
    /// built from this constructor is in add mode.
    /// </summary>
    public BookmarkDialogParameters(int? cameraId, ServerId serverId, string bookmarkName, string cameraName, DateTime time, bool showLockBookmark, bool showSnapshot = true, bool useCustomPosition = false)
    {
        Parameter.Requires(time.Kind == DateTimeKind.Utc);
        CameraId = cameraId;
        ServerId = serverId;
        BookmarkName = bookmarkName;
        CameraName = cameraName;
        Time = time;
        ShowLockBookmark = showLockBookmark;
        ShowSnapshot = showSnapshot;
        UseCustomPosition = useCustomPosition;
    }

    /// <summary>
    /// True for an existing bookmark (a non-null BookmarkId): the dialog opens in edit mode.
    /// </summary>
    public bool IsEditing => BookmarkId.HasValue;

    public int? BookmarkId { get; }

    public int? Version { get; }

    public int? CameraId { get; }

    /// <summary>
    /// ServerId is the only property with a public setter; every other value is fixed at
    /// construction.
    /// </summary>
    public ServerId ServerId { get; set; }

    public string BookmarkName { get; }

    public string Description { get; }

    public string CameraName { get; }

    public DateTime Time { get; }

    public bool RecordingLock { get; }

    public bool ShowLockBookmark { get; }

    public bool ShowSnapshot { get; }

    public bool UseCustomPosition { get; }
}
