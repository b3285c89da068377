namespace Client.Recording.WorkspaceRecordings.Export
{
	using System;

	/// <summary>
	/// Represents an interval to export.
	/// </summary>
	public class ExportInterval
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ExportInterval"/> class.
		/// </summary>
		/// <param name="start">The start of this interval.</param>
		/// <param name="stop">The stop of this interval.</param>
		/// <param name="cameraName">Name of the camera that exists in this interval.</param>
		/// <param name="cameraId">Id of the camera that exists in this interval.</param>
		public ExportInterval(DateTime start, DateTime stop, string cameraName, int cameraId)
		{
			// The interval is not checked: a start later than the stop is stored as given.
			this.Start = start;
			this.Stop = stop;
			this.CameraName = cameraName;
			this.CameraId = cameraId;
		}

		#endregion Constructors

		#region Public Properties

		/// <summary>
		/// Gets the start.
		/// </summary>
		/// <value>The start.</value>
		public DateTime Start { get; private set; }

		/// <summary>
		/// Gets the stop.
		/// </summary>
		/// <value>The stop.</value>
		public DateTime Stop { get; private set; }

		/// <summary>
		/// Gets the name of the camera.
		/// </summary>
		/// <value>The name of the camera.</value>
		public string CameraName { get; private set; }

		/// <summary>
		/// Gets the camera id.
		/// </summary>
		/// <value>The camera id.</value>
		public int CameraId { get; private set; }

		#endregion Public Properties

		#region Public Methods

		/// <summary>
		/// Extends the interval if the given start or stop time is outside the current interval.
		/// </summary>
		/// <param name="startTime">The start time.</param>
		/// <param name="stopTime">The stop time.</param>
		public void ExtendInterval(DateTime startTime, DateTime stopTime)
		{
			// Example: with 10:00–10:05, calling with 09:58–10:03 gives 09:58–10:05.
			if (startTime < this.Start)
			{
				this.Start = startTime;
			}

			// A stop equal to the current stop leaves the interval unchanged.
			if (stopTime > this.Stop)
			{
				this.Stop = stopTime;
			}
		}

		#endregion Public Methods
	}
}
