using System;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;

namespace Client.Recording.Bookmarks
{
    /// <summary>
    /// Encapsulates parameters for opening a bookmark dialog.
    /// </summary>
    public class BookmarkDialogParameters
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BookmarkDialogParameters"/> class.
        /// </summary>
        /// <param name="bookmarkId">The bookmark's id</param>
        /// <param name="version">The bookmark's version</param>
        /// <param name="cameraId">The bookmark's camera id</param>
        /// <param name="serverId">The bookmark's server id</param>
        /// <param name="sequenceId">The bookmark's sequence id</param>
        /// <param name="bookmarkName">The bookmark name</param>
        /// <param name="description">The bookmark's description</param>
        /// <param name="cameraName">The camera name</param>
        /// <param name="time">The bookmark's time</param>
        /// <param name="recordingLock">The bookmark's recording lock</param>
        public BookmarkDialogParameters(
            int? bookmarkId,
            int? version,
            int? cameraId,
            ServerId serverId,
            int? sequenceId,
            string bookmarkName,
            string description,
            string cameraName,
            DateTime time,
            bool recordingLock)
        {
            // Only UTC times are accepted; the dialog turns them into local time for display, and
            // an unspecified or local Kind would be converted wrongly.
            Parameter.Requires(time.Kind == DateTimeKind.Utc);

            BookmarkId = bookmarkId;
            Version = version;
            CameraId = cameraId;
            ServerId = serverId;
            SequenceId = sequenceId;
            BookmarkName = bookmarkName;
            Description = description;
            CameraName = cameraName;
            Time = time;
            RecordingLock = recordingLock;
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="BookmarkDialogParameters"/> class.
        /// </summary>
        /// <param name="cameraId">The bookmark's camera id</param>
        /// <param name="serverId">The bookmark's server id</param>
        /// <param name="sequenceId">The bookmark's sequence id</param>
        /// <param name="bookmarkName">The bookmark name</param>
        /// <param name="cameraName">The camera name</param>
        /// <param name="time">The bookmark's time</param>
        public BookmarkDialogParameters(
            int? cameraId,
            ServerId serverId,
            int? sequenceId,
            string bookmarkName,
            string cameraName,
            DateTime time)
        {
            // This overload is for adding: BookmarkId stays null, so IsEditing is false, and
            // Description, Version and RecordingLock keep their defaults.
            Parameter.Requires(time.Kind == DateTimeKind.Utc);

            CameraId = cameraId;
            ServerId = serverId;
            SequenceId = sequenceId;
            BookmarkName = bookmarkName;
            CameraName = cameraName;
            Time = time;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is editing or adding.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is editing; <c>false</c> if adding.
        /// </value>
        public bool IsEditing => BookmarkId.HasValue;

        /// <summary>
        /// Gets the bookmark id.
        /// </summary>
        public int? BookmarkId { get; }

        /// <summary>
        /// Gets the version.
        /// </summary>
        public int? Version { get; }

        /// <summary>
        /// Gets the camera id.
        /// </summary>
        public int? CameraId { get; }

        /// <summary>
        /// Gets or sets the server id.
        /// </summary>
        public ServerId ServerId { get; set; }

        /// <summary>
        /// Gets the sequence id.
        /// </summary>
        public int? SequenceId { get; }

        /// <summary>
        /// Gets the bookmark name.
        /// </summary>
        public string BookmarkName { get; }

        /// <summary>
        /// Gets the description.
        /// </summary>
        public string Description { get; }

        /// <summary>
        /// Gets the name of the camera.
        /// </summary>
        public string CameraName { get; }

        /// <summary>
        /// Gets the time.
        /// </summary>
        public DateTime Time { get; }

        /// <summary>
        /// Gets a value indicating whether [locked].
        /// </summary>
        /// <value><c>true</c> if [locked]; otherwise, <c>false</c>.</value>
        public bool RecordingLock { get; }
    }
}
