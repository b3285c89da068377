namespace Client.Recording.FrameGrabber.Private
{
	using Client.Configuration.Cameras.ScheduledExport.Data;

	/// <summary>
	/// The item used in the Snapshot Queue.
	/// </summary>
	internal class SnapshotQueueItem
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="SnapshotQueueItem" /> class.
		/// </summary>
		/// <param name="recording">The recording.</param>
		/// <param name="sessionId">The session id.</param>
		/// <param name="scaleDownPicture">if set to <c>true</c> [scale down picture].</param>
		internal SnapshotQueueItem(RecordingViewModel recording, int sessionId, bool scaleDownPicture)
		{
			// The session id is stored with the item so it can be matched against a later session.
			this.Recording = recording;
			this.SessionId = sessionId;
			this.ScaleDownPicture = scaleDownPicture;
		}

		#endregion Constructors

		#region Public Properties

		/// <summary>
		/// Gets the session id.
		/// </summary>
		/// <value>The session id.</value>
		public int SessionId { get; private set; }

		/// <summary>
		/// Gets the recording.
		/// </summary>
		/// <value>The recording.</value>
		public RecordingViewModel Recording { get; private set; }

		/// <summary>
		/// Gets a value indicating whether [scale down picture].
		/// </summary>
		/// <value><c>true</c> if [scale down picture]; otherwise, <c>false</c>.</value>
		public bool ScaleDownPicture { get; private set; }

		#endregion Public Properties
	}
}
