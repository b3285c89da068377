namespace Client.Recording.Settings
{
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Diagnostics.CodeAnalysis;

	using Client.Common.Settings.Xml;
	using Client.Common.UI.Controls.TimeLine;

	using Telvonex.UI.Mvvm.ConcurrentObservableCollection;

	using Telvonex.Core.DependencyInjection;

	using CA.Core.FeatureToggling;
	using Client.Common.UI.Controls.TimeLine.TimelineFilter;

	/// <summary>
	/// The recording user settings for ADM.
	/// </summary>
	[AcmOnly]
	[SingleInstance]
	public class AdmRecordingUserSettingsDummy : IRecordingUserSettings
	{
		/// <summary>
		/// Occurs when the value of a property is changed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Settings corresponding to 'PreferredQuality'.
		/// </summary>
		public PreferredQuality PreferredQuality { get;set; }
		
		///<summary>
		/// Settings corresponding to 'MaxPlaybackVideoStreams'.
		///</summary>
		public int MaxPlaybackVideoStreams { get; set; }

		/// <summary>
		/// Settings corresponding to 'UsePasswordForDigitalSignature'
		/// </summary>
		public bool UsePasswordForDigitalSignature { get; set; }

		/// <summary>
		/// Settings corresponding to 'ExportVideoPath'.
		/// </summary>
		public string ExportVideoPath { get; set; }

		/// <summary>
		/// Settings corresponding to 'ExportImagePath'.
		/// </summary>
		public string ExportImagePath { get; set; }

		/// <summary>
		/// Gets or sets the value that tells whether or not playlist creation is enabled.
		/// </summary>
		/// <value>
		///   <c>true</c> if [create playlist]; otherwise, <c>false</c>.
		/// </value>
		public bool CreatePlaylist { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether to add digital signature to export result.
		/// </summary>
		/// <value><c>true</c> if [add digital signature]; otherwise, <c>false</c>.</value>
		public bool AddDigitalSignature { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether [include file player in export].
		/// </summary>
		/// <value><c>true</c> if [include file player in export]; otherwise, <c>false</c>.</value>
		public bool IncludeFilePlayerInExport { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether [include notes in export].
		/// </summary>
		/// <value><c>true</c> if [include notes in export]; otherwise, <c>false</c>.</value>
		public bool IncludeNotesInExport { get; set; }

		/// <summary>
		/// Gets or sets the timeline filter.
		/// </summary>
		/// <value>The timeline filter.</value>
		public IConcurrentObservableCollection<FilterType> TimelineFilter { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this instance is timeline filtering by smart search results.
		/// </summary>
		/// <value><c>true</c> if this instance is timeline filtering by smart search results; otherwise, <c>false</c>.</value>
		public bool IsTimelineShowingSmartSearchResults { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether [is bookmarks expanded].
		/// </summary>
		/// <value>
		///   <c>true</c> if [is bookmarks expanded]; otherwise, <c>false</c>.
		/// </value>
		public bool IsBookmarksExpanded { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether [is smart search expanded].
		/// </summary>
		/// <value>
		///   <c>true</c> if [is smart search expanded]; otherwise, <c>false</c>.
		/// </value>
		public bool IsSmartSearchExpanded { get; set; }

		/// <summary>
		/// Gets or sets the width of the bookmarks.
		/// </summary>
		/// <value>
		/// The width of the bookmarks.
		/// </value>
		public double BookmarksWidth { get; set; }

		/// <summary>
		/// Gets or sets the width of the smart search.
		/// </summary>
		/// <value>
		/// The width of the smart search.
		/// </value>
		public double SmartSearchWidth { get; set; }

		/// <summary>
		/// Gets or sets the volume.
		/// </summary>
		/// <value>The volume.</value>
		[SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "Serializable")]
		public XmlDictionary<int?, double> Volume { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this instance is muted.
		/// </summary>
		/// <value><c>true</c> if this instance is muted; otherwise, <c>false</c>.</value>
		[SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "Serializable")]
		public XmlDictionary<int?, bool> IsMuted { get; set; }

		/// <summary>
		/// Gets or sets the smart search parameters.
		/// </summary>
		/// <value>The smart search parameters.</value>
		[SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "Serializable")]	
		public XmlDictionary<int, SmartSearchParameters> SmartSearchParameters { get; set; }

		/// <summary>
		/// The list of cameras included in a certain user's search.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "Serializable")]
		public List<int> SelectedRecordingsSearchCameras { get; set; }
	}
}
