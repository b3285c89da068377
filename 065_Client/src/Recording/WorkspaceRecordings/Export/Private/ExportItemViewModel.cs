namespace Client.Recording.WorkspaceRecordings.Export.Private
{
	using System;

	using Client.Configuration.Cameras.ScheduledExport.Data;

	using Telvonex.UI.Mvvm;

	/// <summary>
	/// ViewModel which represents an individual sequence of data.
	/// </summary>
	internal class ExportItemViewModel : ViewModelBase
	{
		#region Private Fields

		private readonly RecordingViewModel recordingViewModel;
		#endregion Private Fields

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ExportItemViewModel"/> class.
		/// </summary>
		/// <param name="recordingViewModel">The recording view model.</param>
		public ExportItemViewModel(RecordingViewModel recordingViewModel)
		{
			// Every item starts selected, so the whole list is exported unless the user deselects
			// items.
			this.recordingViewModel = recordingViewModel;
			this.IsSelected = true;
		}

		#endregion Constructors

		#region Public Properties

		/// <summary>
		/// Gets or sets a value indicating whether this instance is selected.
		/// </summary>
		/// <value><c>true</c> if this instance is selected; otherwise, <c>false</c>.</value>
		public bool IsSelected
		{
			get { return Get<bool>(); }
			set { Set(value); }
		}

		/// <summary>
		/// Gets the camera name.
		/// </summary>
		/// <value>The camera name.</value>
		public string CameraName
		{
			// This reads through to the recording on every get, and it raises no change
			// notification if the camera is renamed.
			get { return recordingViewModel.Camera.Name; }
		}

		/// <summary>
		/// Gets the start time.
		/// </summary>
		/// <value>The start time.</value>
		public DateTime StartTime
		{
			// Start, end and duration all come from the wrapped recording view model. This item
			// holds no copies of its own.
			get { return recordingViewModel.StartTime; }
		}

		/// <summary>
		/// Gets the end time.
		/// </summary>
		/// <value>The end time.</value>
		public DateTime EndTime
		{
			get { return recordingViewModel.EndTime; }
		}

		/// <summary>
		/// Gets a formatted string representing the duration of the recording.
		/// </summary>
		public string DurationString
		{
			get { return recordingViewModel.DurationString; }
		}

		/// <summary>
		/// Gets the recording view model.
		/// </summary>
		/// <value>The recording view model.</value>
		public RecordingViewModel RecordingViewModel
		{
			get { return recordingViewModel; }
		}

		#endregion
	}
}
