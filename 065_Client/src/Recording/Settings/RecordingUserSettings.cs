namespace Client.Recording.Settings
{
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.Xml.Serialization;

	using Client.Common.Settings;
	using Client.Common.Settings.Xml;
	using Client.Common.UI.Controls.TimeLine;

	using Telvonex.UI.Mvvm.ConcurrentObservableCollection;

	using CA.Core.FeatureToggling;

	using Telvonex.Core.DependencyInjection;
    using CA.Core.IO;
    using Client.Common.UI.Controls.TimeLine.TimelineFilter;

    /// <summary>
	/// Contains all user settings
	/// </summary>
	[SingleInstance]
	[AcsOnly]
	[XmlRoot("Recording")]
	public class RecordingUserSettings : UserSettingsBase, IRecordingUserSettings
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="RecordingUserSettings"/> class.
		/// </summary>
		public RecordingUserSettings()
		{
			// These are the defaults for a user with no saved settings. Loaded XML values replace
			// them.
			this.BookmarksWidth = 260;
			this.SmartSearchWidth = 260;
			this.Volume = new XmlDictionary<int?, double>();
			this.IsMuted = new XmlDictionary<int?, bool>();
			this.SmartSearchParameters = new XmlDictionary<int, SmartSearchParameters>();
            // Exports go to My Documents and images to My Pictures unless the user picks other
            // folders.
            this.ExportVideoPath = PathUtilities.GetMyDocumentsPath();
            this.ExportImagePath = PathUtilities.GetMyPicturesPath();
			// By default, at most four video streams play back at once.
			this.MaxPlaybackVideoStreams = 4;
			this.SelectedRecordingsSearchCameras = new List<int>();
			// The observable filter is for the UI and is never serialized. SavedTimelineFilter is
			// its XML form.
			this.TimelineFilter = new ConcurrentObservableCollection<FilterType>();
			this.SavedTimelineFilter = new List<FilterType>();
			this.IncludeFilePlayerInExport = true;
			this.IncludeNotesInExport = true;
		}

		#endregion Constructors

		#region Public Properties

		/// <summary>
		/// Gets or sets the preferred quality.
		/// </summary>
		/// <value>The preferred quality.</value>
		[XmlElement("PreferredQuality")]
		public PreferredQuality PreferredQuality
		{
			get
			{
				return Get<PreferredQuality>(); 
			}
		
			set 
			{ 
				Set(value); 
			}
		}
		
		/// <summary>
		/// Gets or sets the max allowed playback video streams.
		/// </summary>
		/// <value>The max allowed playback video streams.</value> 
		[XmlElement("MaxPlaybackVideoStreams")]
		public int MaxPlaybackVideoStreams
		{
			get
			{
				return Get<int>(); 
			}
		
			set 
			{ 
				Set(value); 
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to use a user password for digital signature.
		/// </summary>
		/// <value><c>true</c> if [use password for digital signature]; otherwise, <c>false</c>.</value>
		[XmlElement("UsePasswordForDigitalSignature")]
		public bool UsePasswordForDigitalSignature
		{
			get
			{
				return Get<bool>(); 
			}
		
			set 
			{ 
				Set(value); 
			}
		}

		/// <summary>
		/// Gets or sets the export video path.
		/// </summary>
		/// <value>The export video path.</value>
		[XmlElement("ExportVideoPath")]
		public string ExportVideoPath
		{
			get
			{
				return Get<string>(); 
			}
		
			set 
			{ 
				Set(value); 
			}
		}

		/// <summary>
		/// Gets or sets the export image path.
		/// </summary>
		/// <value>The export image path.</value>
		[XmlElement("ExportImagePath")]
		public string ExportImagePath
		{
			get
			{
				return Get<string>(); 
			}
		
			set 
			{ 
				Set(value); 
			}
		}

		/// <summary>
		/// Gets or sets the setting for playlist creation
		/// </summary>
		/// <value><c>true</c> if [create playlist]; otherwise, <c>false</c>.</value>
		[XmlElement("CreatePlaylist")]
		public bool CreatePlaylist
		{
			get
			{
				return Get<bool>(); 
			}
		
			set 
			{ 
				Set(value); 
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to add digital signature to export result.
		/// </summary>
		/// <value><c>true</c> if [add digital signature]; otherwise, <c>false</c>.</value>
		[XmlElement("AddDigitalSignature")]
		public bool AddDigitalSignature
		{
			get
			{
				return Get<bool>(); 
			}
		
			set 
			{ 
				Set(value); 
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether [include file player in export].
		/// </summary>
		/// <value><c>true</c> if [include file player in export]; otherwise, <c>false</c>.</value>
		[XmlElement("IncludeFilePlayerInExport")]
		public bool IncludeFilePlayerInExport
		{
			get
			{
				return Get<bool>(); 
			}
		
			set 
			{ 
				Set(value); 
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether [include notes in export].
		/// </summary>
		/// <value><c>true</c> if [include notes in export]; otherwise, <c>false</c>.</value>
		[XmlElement("IncludeNotesInExport")]
		public bool IncludeNotesInExport
		{
			get
			{
				return Get<bool>(); 
			}
		
			set 
			{ 
				Set(value); 
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance is timeline filtering by smart search results.
		/// </summary>
		/// <value><c>true</c> if this instance is timeline filtering by smart search results; otherwise, <c>false</c>.</value>
		[XmlElement("IsTimelineShowingSmartSearchResults")]
		public bool IsTimelineShowingSmartSearchResults
		{
			get
			{
				return Get<bool>(); 
			}
		
			set 
			{ 
				Set(value); 
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether [is bookmarks expanded].
		/// </summary>
		/// <value>
		///   <c>true</c> if [is bookmarks expanded]; otherwise, <c>false</c>.
		/// </value>
		[XmlElement("IsBookmarksExpanded")]
		public bool IsBookmarksExpanded
		{
			get
			{
				return Get<bool>();
			}

			set
			{
				Set(value);
			}
		}

		/// <summary>
		/// Gets or sets the timeline filter.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "Serializable")]
		[XmlElement("TimelineFilter")]
		public List<FilterType> SavedTimelineFilter
		{
			get
			{
				return Get<List<FilterType>>();
			}

			set
			{
				Set(value);
			}
		}

		/// <summary>
		/// Gets or sets the timeline filter.
		/// </summary>
		/// <value>The timeline filter.</value>
		[XmlIgnore]
		public IConcurrentObservableCollection<FilterType> TimelineFilter
		{
			get
			{
				return this.Get<IConcurrentObservableCollection<FilterType>>();
			}

			set
			{
				this.Set(value);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether [is smart search expanded].
		/// </summary>
		/// <value>
		///   <c>true</c> if [is smart search expanded]; otherwise, <c>false</c>.
		/// </value>
		[XmlElement("IsSmartSearchExpanded")]
		public bool IsSmartSearchExpanded
		{
			get
			{
				return Get<bool>();
			}

			set
			{
				Set(value);
			}
		}

		/// <summary>
		/// Gets or sets the width of the bookmarks.
		/// </summary>
		/// <value>
		/// The width of the bookmarks.
		/// </value>
		[XmlElement("BookmarksWidth")]
		public double BookmarksWidth
		{
			get
			{
				return Get<double>();
			}

			set
			{
				Set(value);
			}
		}

		/// <summary>
		/// Gets or sets the width of the smart search.
		/// </summary>
		/// <value>
		/// The width of the smart search.
		/// </value>
		[XmlElement("SmartSearchWidth")]
		public double SmartSearchWidth
		{
			get
			{
				return Get<double>();
			}

			set
			{
				Set(value);
			}
		}

		/// <summary>
		/// Gets or sets the volume.
		/// </summary>
		/// <value>The volume.</value>
		[XmlElement("Volume")]
		[SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "Serializable")]
		public XmlDictionary<int?, double> Volume
		{
			get
			{
				return this.Get<XmlDictionary<int?, double>>();
			}
			set
			{
				this.Set(value);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance is muted.
		/// </summary>
		/// <value><c>true</c> if this instance is muted; otherwise, <c>false</c>.</value>
		[XmlElement("Muted")]
		[SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "Serializable")]		
		public XmlDictionary<int?, bool> IsMuted
		{
			get
			{
				return this.Get<XmlDictionary<int?, bool>>();
			}
			set
			{
				this.Set(value);
			}
		}

		/// <summary>
		/// Gets or sets the smart search parameters.
		/// </summary>
		/// <value>The smart search parameters.</value>
		[XmlElement("SmartSearchParameters")]
		[SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "Serializable")]
		public XmlDictionary<int, SmartSearchParameters> SmartSearchParameters
		{
			get
			{
				return this.Get<XmlDictionary<int, SmartSearchParameters>>();
			}
			set
			{
				this.Set(value);
			}
		}

		/// <summary>
		/// The list of cameras included in a certain user's search.
		/// </summary>
		[XmlElement("SelectedRecordingsSearchCameras")]
		[SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "Serializable")]
		public List<int> SelectedRecordingsSearchCameras
		{
			get
			{
				return this.Get<List<int>>();
			}
			set
			{
				this.Set(value);
			}
		}

		#endregion Public Properties

		#region Overrides

		/// <summary>
		/// Marks the loading as done and detaches this object from change managing.
		/// </summary>
		public override void LoadCompleted()
		{
			// The base load completes first, so the filter copy runs on the fully loaded values.
			base.LoadCompleted();
			// Clearing first keeps entries from being duplicated if a load happens more than once.
			TimelineFilter.Clear();
			TimelineFilter.AddRange(SavedTimelineFilter);
			// Once copied, the saved list is emptied so the observable collection is the only live
			// copy.
			SavedTimelineFilter.Clear();
		}

		/// <summary>
		/// Saving of settings will soon begin.
		/// </summary>
		public override void SaveStarting()
		{
			// The observable filter is copied back into the serializable list just before it is
			// written. Without this step the XML would hold an empty filter.
			base.SaveStarting();
			SavedTimelineFilter.Clear();
			SavedTimelineFilter.AddRange(TimelineFilter);
		}
		#endregion Overrides
	}
}
