/*
 * Carries the values a bookmark dialog is opened with and checks that the bookmark time is UTC.
 * The full constructor describes an existing bookmark. The short one leaves BookmarkId, Version
 * and Description null and RecordingLock false, so IsEditing comes out false and the dialog is
 * treated as adding a new bookmark.
 */
namespace Client.Views.Navigation.Playback.Bookmarks
{
    using System;

    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Contracts;

    public class BookmarkDialogParameters
    {
        #region Constructors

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
            bool recordingLock,
            bool canLockRecording)
        {
            // The view model converts this value with ToLocalTime for display, which relies on the
            // value being UTC.
            Parameter.Requires(time.Kind == DateTimeKind.Utc);

            this.BookmarkId = bookmarkId;
            this.Version = version;
            this.CameraId = cameraId;
            this.ServerId = serverId;
            this.SequenceId = sequenceId;
            this.BookmarkName = bookmarkName;
            this.Description = description;
            this.CameraName = cameraName;
            this.Time = time;
            this.RecordingLock = recordingLock;
            this.CanLockRecording = canLockRecording;
        }

        public BookmarkDialogParameters(
            int? cameraId,
            ServerId serverId,
            int? sequenceId,
            string bookmarkName,
            string cameraName,
            DateTime time,
            bool canLockRecording)
        {
            Parameter.Requires(time.Kind == DateTimeKind.Utc);

            this.CameraId = cameraId;
            this.ServerId = serverId;
            this.SequenceId = sequenceId;
            this.BookmarkName = bookmarkName;
            this.CameraName = cameraName;
            this.Time = time;
            this.CanLockRecording = canLockRecording;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Editing is inferred only from a bookmark id being present. A caller that passes a null
        /// id to the full constructor therefore gets an add dialog, even if the other fields are
        /// filled in.
        /// </summary>
        public bool IsEditing => this.BookmarkId.HasValue;

        public int? BookmarkId { get; }

        public int? Version { get; }

        public int? CameraId { get; }

        /// <summary>
        /// Unlike every other property here, ServerId can still be changed after construction.
        /// </summary>
        public ServerId ServerId { get; set; }

        public int? SequenceId { get; }

        public string BookmarkName { get; }

        public string Description { get; }

        public string CameraName { get; }

        public DateTime Time { get; }

        public bool RecordingLock { get; }

        public bool CanLockRecording { get; }

        #endregion Properties
    }
}
