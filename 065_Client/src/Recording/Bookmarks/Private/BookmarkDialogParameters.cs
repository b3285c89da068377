using System;
using Client.Recording.WorkspaceRecordings;
using Client.Recording.WorkspaceRecordings.Playback;

namespace Client.Recording.Bookmarks.Private
{
    /// <summary>
    /// Class with parameters needed to show the "Add Bookmark" and "Edit Bookmark" dialog: <see cref="BookmarkDialog"/>.
    /// </summary>
    internal class BookmarkDialogParameters
    {
        /// <summary>
        /// Used for editing an existing bookmark. A non-null bookmarkId makes IsEditing true, and
        /// version is then the version used for the update.
        /// </summary>
        public BookmarkDialogParameters(int? bookmarkId, int? version, int? cameraId, int recordingId, string bookmarkName, string description, string cameraName, DateTime time, bool recordingLock)
        {
            BookmarkId = bookmarkId;
            Version = version;
            CameraId = cameraId;
            RecordingId = recordingId;
            BookmarkName = bookmarkName;
            Description = description;
            CameraName = cameraName;
            Time = time;
            RecordingLock = recordingLock;
        }

        /// <summary>
        /// Used for adding a bookmark. BookmarkId and Version stay null, so IsEditing is false.
        /// Description is null and RecordingLock is false.
        /// </summary>
        public BookmarkDialogParameters(int? cameraId, int recordingId, string bookmarkName, string cameraName, DateTime time)
        {
            CameraId = cameraId;
            RecordingId = recordingId;
            BookmarkName = bookmarkName;
            CameraName = cameraName;
            Time = time;
        }

        /// <summary>
        /// Gets a value indicating whether we are editing a bookmark, i.e. <see cref="BookmarkId"/> is set.
        /// </summary>
        public bool IsEditing
        {
            // Editing depends on BookmarkId alone. The full constructor with a null bookmarkId
            // gives add mode even if a version is passed.
            get => BookmarkId.HasValue;
        }

        /// <summary>
        /// Gets the bookmark id when <see cref="IsEditing"/> is true, else it's null.
        /// </summary>
        public int? BookmarkId { get; private set; }

        /// <summary>
        /// Gets the version used when updating a bookmark, that is when <see cref="IsEditing"/> is true.
        /// </summary>
        public int? Version { get; private set; }

        /// <summary>
        /// Gets the camera id for <see cref="BookmarkDO.CameraInfo"/> with id: <see cref="CameraInfo.Id"/>.
        /// </summary>
        public int? CameraId { get; private set; }

        /// <summary>
        /// Gets the id for <see cref="BookmarkDO.WorkspaceRecording"/>.
        /// </summary>
        public int RecordingId { get; private set; }

        /// <summary>
        /// Gets the bookmark name for <see cref="BookmarkDO.Name"/>.
        /// </summary>
        public string BookmarkName { get; private set; }

        /// <summary>
        /// Gets the description for <see cref="BookmarkDO.Comment"/>.
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// Gets the camera name for <see cref="BookmarkDO.CameraInfo"/> with name: <see cref="CameraInfo.Name"/>.
        /// </summary>
        public string CameraName { get; private set; }

        /// <summary>
        /// Gets the time for <see cref="BookmarkDO.RecordingTime"/>.
        /// </summary>
        public DateTime Time { get; private set; }

        /// <summary>
        /// Gets the recording lock for <see cref="BookmarkDO.RecordingIsLocked"/>.
        /// </summary>
        public bool RecordingLock { get; private set; }
    }
}
