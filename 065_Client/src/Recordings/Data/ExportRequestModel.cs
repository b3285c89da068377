using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Telvonex.UI.Mvvm;
using CA.Core.Extensions.System;
using CA.Core.Properties;
using Client.Common.Cache.Bookmark;
using Client.Common.Cameras.Data;
using Client.Common.UI.Controls.TimeLine;
using Client.Common.UI;
using Client.Properties;
using Client.Recordings.Data.Private;
using Client.Recordings.VideoRedaction;
using Client.Views.Tab.Playback.Settings;
using AcsCore.Transcoding;
using WindowsClientApi.Services.EventCategories;
using WindowsClientApi.Streaming.MediaStreaming;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Bookmarks;
using AcsCore.Transcoding;

namespace Client.Recordings.Data
{
    public class ExportRequestModel : ViewModelBase, IFilterable
    {
        private readonly IRecordingUserSettings recordingUserSettings;
        private readonly IViewService viewService;

        public ExportRequestModel(IRecordingUserSettings recordingUserSettings, IViewService viewService,
            ExportRequestParameters parameters,
            Func<CameraModel, VideoRedactionConfiguration> videoRedactionConfigurationProvider)
        {
            this.recordingUserSettings = recordingUserSettings;
            this.viewService = viewService;
            Camera = parameters.Camera;
            // If the parameters carry no ServerId, Camera must not be null, or this line throws.
            ServerId = parameters.ServerId ?? Camera.ServerId;
            // The camera name wins over the name passed in the parameters.
            EntityName = parameters.Camera?.Name ?? parameters.EntityName;
            Name = EntityName;
            Snapshot = parameters.Snapshot;
            EventType = parameters.EventType;
            
            ExtendedStart = parameters.ExtendedStart;

            Start = parameters.Start;
            OldStart = parameters.Start;
            ExtendedEnd = parameters.ExtendedEnd;
            End = parameters.End;
            OldEnd = parameters.End;
            EndDate = parameters.EndDate;
            QualityLevels = parameters.QualityLevels.ToDictionary(q => q, q => q.GetQualityLevelName());
            AudioTrackDto = parameters.AudioTrackDto;
            // Audio is present and switched on by default only when an audio track was passed in.
            HasAudio = parameters.AudioTrackDto != null;
            IsAudioEnabled = parameters.AudioTrackDto != null;
            EventTypeName = (EventType.HasValue ? EventTypeExtensions.GetEventTypeName(EventType.Value) : null) ?? "-";
            Events = parameters.Events ?? new List<EventModel>();
            Icons = parameters.Icons ?? new List<TimelineIcon>();
            Recordings = parameters.Recordings ?? new List<RecordingModel>();
            ShowOverlay = true;
            // Notes must be blank here, because UpdateNotes only fills notes that are null or
            // whitespace.
            Notes = string.Empty;

            UpdateEventType();
            UpdateQualityLevels();
            UpdateQuality(recordingUserSettings.PreferredQuality);
            // Only bookmarks whose position lies within the range, and events that overlap it,
            // feed the auto-filled notes.
            UpdateNotes(Icons.Where(i => i.Position >= Start && i.Position <= End),
                Events.Where(e => ExportRequestHelper.IsOverlappingRange(e, Start, End)));
            EditNotesCommand = new RelayCommand(EditNotes);
            // This is assigned after UpdateQualityLevels has run, so the first quality list
            // filters nothing out for redaction. VideoRedactionConfiguration?.IsVideoRedacted !=
            // true is true while it is still null.
            VideoRedactionConfiguration = videoRedactionConfigurationProvider(Camera);
        }
        
        /// <summary>
        /// Gets an ICommand to start the edit notes dialog.
        /// </summary>
        public ICommand EditNotesCommand { get; }
        
        /// <summary>
        /// Gets the camera model.
        /// </summary>
        /// <value>
        /// The camera model.
        /// </value>
        public CameraModel Camera { get; }
        
        /// <summary>
        /// Gets the name of the entity from the camera or the parameters.
        /// </summary>
        /// <value>
        /// The name of the entity.
        /// </value>
        public string EntityName { get; }
        
        /// <summary>Gets the server's identifier.</summary>
        public Telvonex.ClientCommunication.Servers.ServerId ServerId { get; }
        
        /// <summary>
        /// Gets the snapshot bitmap source.
        /// </summary>
        /// <value>
        /// The snapshot bitmap source.
        /// </value>
        public BitmapSource Snapshot { get; }
        
        /// <summary>
        /// Gets the type of the event.
        /// </summary>
        /// <value>
        /// The type of the event.
        /// </value>
        public EventType? EventType { get; private set; } // Set from the UpdateEventType() method.
        
        /// <summary>
        /// Gets whether the recording has a corresponding audio track.
        /// </summary>
        /// /// <value>
        /// If true, the recording has an audio track.
        /// </value>
        public bool HasAudio { get; }
        
        /// <summary>Determines if there is no <see cref="End"/></summary>
        public bool IsSnapshot => !End.HasValue;

        /// <summary>
        /// Gets the type of the transcoding video encoding format. Used in the Export tab to show the selected setting.
        /// </summary>
        /// <value>
        /// The type of the transcoding video encoding format.
        /// </value>
        public TranscodingVideoEncodingFormat TranscodingVideoEncodingFormat => recordingUserSettings.TranscodingVideoEncodingFormat;
        
        /// <summary>
        /// Gets the container format. Used in the Export tab to show the selected setting.
        /// </summary>
        /// <value>
        /// The type of the transcoding media container format.
        /// </value>
        public AcsCore.Export.MediaContainerFormat MediaContainerFormat =>  recordingUserSettings.MediaContainerFormat;
        
        /// <summary>
        /// Gets the tooltip for the "edit notes" button.
        /// </summary>
        public string EditNoteTooltip => this.IsSnapshot ? Resources.EditNotesForSnapshot : Resources.ExportTabView_EditTheNotes;

        /// <summary>
        /// Gets the tooltip for the "remove recording" and "remove snapshot" buttons.
        /// </summary>
        public string RemoveTooltip => this.IsSnapshot ? Resources.RemoveSnapshotFromExport : Resources.ExportTabView_RemoveRecording;

        /// <summary>
        /// Gets the value indicating whether the recording can be redacted.
        /// </summary>
        public bool IsRedactable => CanBeTranscoded(Recording);

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the user has export permission on the device server.
        /// </summary>
        public bool HasPermissionToExport
        {
            get => Get<bool>();
            set => Set(value);
        }

        public string Notes
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// Gets or sets the quality level.
        /// </summary>
        /// <value>
        /// The quality level.
        /// </value>
        public QualityLevel? QualityLevel
        {
            get => Get<QualityLevel?>();
            set
            {
                // The name and overlay flag depend on the selected quality, so they are refreshed
                // on every change. A null quality gives an empty name.
                Set(value);
                QualityLevelName = value?.GetQualityLevelName() ?? string.Empty;
                HasOverlays = SelectedQualityHasRemovableOverlays();
            }
        }
        
        /// <summary>
        /// Gets the name of the quality level.
        /// </summary>
        /// <value>
        /// The name of the quality level.
        /// </value>
        public string QualityLevelName
        {
            get => Get<string>();
            private set => Set(value);
        }
        
        /// <summary>
        /// Gets the quality levels.
        /// </summary>
        /// <value>
        /// The quality levels.
        /// </value>
        public IDictionary<QualityLevel, string> QualityLevels
        {
            get => Get<IDictionary<QualityLevel, string>>();
            private set => Set(value);
        }

        /// <summary>
        /// Gets or sets the start <see cref="DateTime"/> of the export.
        /// </summary>
        public DateTime Start
        {
            get => Get<DateTime>();
            set
            {
                // The displayed string, Duration, event type and quality list are all recomputed
                // whenever the start moves.
                Set(value);
                LocalStartString = FormatDateTimeOnTwoLines(value.ToLocalTime());
                Duration = ExportRequestHelper.DurationOf(Start, End);
                UpdateEventType();
                UpdateQualityLevels();
            }
        }
        
        /// <summary>
        /// Gets or sets the extended start.
        /// </summary>
        /// <value>
        /// The extended start.
        /// </value>
        public DateTime ExtendedStart 
        {
            get => Get<DateTime>();
            private set => Set(value);
        }
        
        /// <summary>
        /// Gets or sets the old start.
        /// </summary>
        /// <value>
        /// The old start time.
        /// </value>
        // Used in the back-end.
        public DateTime OldStart
        {
            get
            {
                // Every read has a side effect. It returns the stored value and then overwrites it
                // with the current Start, so a second read in a row returns Start.
                var oldStart = Get<DateTime>();

                // Update the value to support combining recordings when changing end time
                OldStart = Start;

                return oldStart;
            }
            private set => Set(value);
        }

        /// <summary>
        /// Gets or sets the local start string.
        /// Used in the GUI when exporting.
        /// </summary>
        /// <value>
        /// The local start string.
        /// </value>
        public string LocalStartString
        {
            get => Get<string>();
            private set => Set(value);
        }

        /// <summary>
        /// Gets or sets the end <see cref="DateTime"/> of the export.
        /// </summary>
        public DateTime? End
        {
            get => Get<DateTime?>();
            set
            {
                // A null End turns the request into a snapshot. The end string then shows "-", and
                // the event type and quality updates are skipped.
                Set(value);
                LocalEndString = End.HasValue ? FormatDateTimeOnTwoLines(End.Value.ToLocalTime()) : "-";
                Duration = ExportRequestHelper.DurationOf(Start, End);
                UpdateEventType();
                UpdateQualityLevels();
            }
        }
        
        /// <summary>
        /// Gets or sets the extended end.
        /// </summary>
        /// <value>
        /// The extended end.
        /// </value>
        public DateTime? ExtendedEnd 
        {
            get => Get<DateTime?>();
            private set => Set(value);
        }
        
        /// <summary>
        /// Gets or sets the old end.
        /// </summary>
        /// <value>
        /// The old end time.
        /// </value>
        // Used in the back-end.
        public DateTime? OldEnd
        {
            get
            {
                // As with OldStart, reading returns the stored value and then replaces it with the
                // current End.
                var oldEnd = Get<DateTime?>();

                // Update the value to support combining recordings when changing end time
                OldEnd = End;

                return oldEnd;
            }
            private set => Set(value);
        }
        
        /// <summary>
        /// Gets or sets the local end string.
        /// Used in the GUI when exporting
        /// </summary>
        /// <value>
        /// The local end string.
        /// </value>
        public string LocalEndString
        {
            get => Get<string>();
            private set => Set(value);
        }

        /// <summary>
        /// Gets or sets the duration string.
        /// </summary>
        /// <value>
        /// The duration string.
        /// </value>
        public string DurationString
        {
            get => Get<string>();
            private set => Set(value);
        }
        
        /// <summary>
        /// Gets the name of the event type.
        /// </summary>
        /// <value>
        /// The name of the event type.
        /// </value>
        public string EventTypeName
        {
            get => Get<string>();
            private set => Set(value);
        }
        
        /// <summary>
        /// Gets whether the duration is valid for a recording. Must be greater than or equal to 500 milliseconds.
        /// </summary>
        public bool IsValidRecording { get => Get<bool>(); private set => Set(value); }

        /// <summary>
        /// Gets the duration.
        /// </summary>
        /// <value>
        /// The duration.
        /// </value>
        public TimeSpan Duration
        {
            get => Get<TimeSpan>();
            private set
            {
                Set(value);
                DurationString = value.ToDescription("-");

                // A clip counts as valid only when it has an end and lasts at least 500 ms. For
                // example, 499 ms is invalid and 500 ms is valid. A snapshot is never valid as a
                // recording.
                IsValidRecording = End != null && Duration >= TimeSpan.FromMilliseconds(500);
            }
        }

        /// <summary>
        /// Gets or sets the end date.
        /// </summary>
        /// <value>
        /// The end date.
        /// </value>
        public DateTime EndDate
        {
            get => Get<DateTime>();
            set => Set(value);
        }

        /// <summary>
        /// Gets or sets the video redaction configuration.
        /// </summary>
        /// <value>
        /// The video redaction configuration.
        /// </value>
        public VideoRedactionConfiguration VideoRedactionConfiguration
        {
            get => Get<VideoRedactionConfiguration>();
            set => Set(value);
        }

        /// <summary>
        /// Gets or sets the audio track dto.
        /// </summary>
        /// <value>
        /// The audio track dto.
        /// </value>
        public AudioTrackDto AudioTrackDto
        {
            get => Get<AudioTrackDto>();
            set => Set(value);
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether this instance is audio enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is audio enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsAudioEnabled
        {
            get => Get<bool>();
            set => Set(value);
        }
        
        /// <summary>
        /// Gets the icons that fit inside the range of the export.
        /// </summary>
        public IEnumerable<TimelineIcon> Icons {
            get => Get<IEnumerable<TimelineIcon>>();
            private set => Set(value);
        }

        /// <summary>
        /// Gets the events that fit inside the range of the export.
        /// </summary>
        public IEnumerable<EventModel> Events {
            get => Get<IEnumerable<EventModel>>();
            private set => Set(value);
        }

        /// <summary>
        /// Gets the recording that matches the <see cref="ExportRequestModel.QualityLevel"/>.
        /// </summary>
        public RecordingModel Recording => Recordings.Where(r => r.QualityLevel == QualityLevel).Where(r => ExportRequestHelper.IsRangeInside(r, Start, End.Value)).FirstOrDefault();
        
        /// <summary>
        /// Gets all possible recordings.
        /// </summary>
        public IEnumerable<RecordingModel> Recordings  {
            get => Get<IEnumerable<RecordingModel>>();
            private set => Set(value);
        }

        /// <summary>
        /// Gets or sets whether the corresponding quality level has any overlays.
        /// </summary>
        public bool HasOverlays
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Gets or sets if the overlay is shown on the export.
        /// </summary>
        public bool ShowOverlay
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // A clip shows its range and a snapshot shows its single time. The quality is appended
            // only when one is selected.
            var name = Name;
            if (End != null)
            {
                name += $", Duration: {Start} to {End}";
            }
            else
            {
                name += $", Time: {Start}";
            }

            if (!string.IsNullOrEmpty(QualityLevelName))
            {
                name += ", Quality: " + QualityLevelName;
            }

            return name;
        }

        /// <inheritdoc/>
        public override void OnLoaded()
        {
            // This subscription is undone in OnUnloaded. Redaction changes alter which qualities
            // are offered, so they trigger a rebuild of the quality list.
            VideoRedactionConfiguration.Subscribe();

            VideoRedactionConfiguration.PropertyChanged += OnRedactionChanged;
        }

        /// <inheritdoc/>
        public override void OnUnloaded()
        {
            // This must mirror OnLoaded, so the handler is not attached twice after a reload.
            VideoRedactionConfiguration.UnSubscribe();

            VideoRedactionConfiguration.PropertyChanged -= OnRedactionChanged;
        }

        public EventModel GetRelatedEvent()
        {
            // Requires End. Events overlapping the range are cropped to it, the ones that still
            // match this request are kept, and the longest one wins. Returns null if none match.
            return Events
                .Where(e => ExportRequestHelper.IsOverlappingRange(e, Start, End.Value))
                .Select(e => (EventModel)e.Crop(Start, End)!)
                .Where(e => ExportRequestHelper.IsMatchingCroppedEvent(this, e))
                .OrderByDescending(e => e.Duration)
                .FirstOrDefault();
        }

        /// <summary>Updates the quality level.</summary>
        /// <param name="preferredQuality">The preferred quality.</param>
        public void UpdateQuality(PreferredQuality preferredQuality)
        {
            // With no available quality, the selection is cleared instead of keeping a level that
            // no recording offers.
            if (!QualityLevels.Any())
            {
                QualityLevel = null;
                return;
            }
            
            // Highest takes the smallest QualityLevel value and Lowest the largest, which assumes
            // the enum lists higher qualities first. Any other PreferredQuality leaves the current
            // selection as it is.
            switch (preferredQuality)
            {
                case PreferredQuality.Highest:
                    QualityLevel = QualityLevels.Keys.OrderBy(o => o).First();
                    break;
                case PreferredQuality.Lowest:
                    QualityLevel = QualityLevels.Keys.OrderByDescending(o => o).First();
                    break;
            }
        }
        
        /// <inheritdoc />
        public object[] GetFilterableObjects() => new object[] {
            LocalEndString,
            LocalStartString, 
            EntityName ?? Camera.Name, 
            DurationString,
            EventTypeName,
            QualityLevel?.GetQualityLevelName(),
            Notes
        };

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            var other = obj as ExportRequestModel;

            // Because && binds tighter than ||, the camera is compared only when this instance has
            // one. Otherwise equality rests on the name, Start and End.
            if (other is null || Camera != null && Camera.CompareTo(other.Camera) != 0 || EntityName != other.EntityName || Start != other.Start || End != other.End)
            {
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
        /// </returns>
        public override int GetHashCode() => ((((ExtendedStart.GetHashCode() * 397) ^ Camera?.Id?.GetHashCode()) ?? 0) * 397 ^ Camera?.ServerId.GetHashCode()) ?? 0;
        
        private void OnRedactionChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateQualityLevels();
        }
        
        private bool CanBeTranscoded(RecordingModel recording)
        {
            // Missing video track data counts as transcodable. A missing frame rate is passed on
            // as 0.
            var resolution = recording?.VideoTrackDto?.Resolution;
            var frameRate = recording?.VideoTrackDto?.FrameRate ?? 0;

            if (resolution == null)
            {
                return true;
            }

            return ExportRequestHelper.CanBeEncodedWithOpenH264(resolution.Width, resolution.Height, frameRate);
        }

        /// <summary>
        /// Method for EditNotesCommand.
        /// </summary>
        private void EditNotes()
        {
            var vm = new EditExportNotesViewModel
            {
                Notes = Notes
            };

            // The notes are kept unchanged unless the dialog is confirmed with true. Cancel or a
            // null result discards the edits.
            if (viewService.ShowDialog<EditExportNotesDialog>(this, vm) != true)
            {
                return;
            }

            Notes = vm.Notes;
        }

        private void UpdateEventType()
        {
            if (IsSnapshot || Events == null)
            {
                return;
            }

            string relatedEvent = GetRelatedEvent()?.EventTypeName;
            // Only these exact event type names map to an EventType. Any other name, or no related
            // event, gives null and shows "-".
            EventType = relatedEvent switch
            {
                "Manual" => Common.UI.Controls.TimeLine.EventType.Manual,
                "Motion" => Common.UI.Controls.TimeLine.EventType.Motion,
                "Action Rule" => Common.UI.Controls.TimeLine.EventType.Event,
                "Failover" => Common.UI.Controls.TimeLine.EventType.FailOver,
                "Object" => Common.UI.Controls.TimeLine.EventType.Object,
                _ => null
            };

            EventTypeName = (EventType.HasValue ? EventTypeExtensions.GetEventTypeName(EventType.Value) : null) ?? "-";
        }
        
        private void UpdateQualityLevels()
        {
            // Snapshots have no range to match recordings against, because End.Value would throw.
            if (IsSnapshot || Recordings == null)
            {
                return;
            }

            // When redaction is on, only recordings that can be transcoded are offered. Only
            // recordings that cover the whole Start to End range qualify, and each quality level
            // appears once.
            QualityLevels = Recordings.Where(r => VideoRedactionConfiguration?.IsVideoRedacted != true || CanBeTranscoded(r))
                .Where(r => ExportRequestHelper.IsRangeInside(r, Start, End.Value)).Select(r => r.QualityLevel)
                .Distinct()
                .ToDictionary(q => q, q => q.GetQualityLevelName());

            // Every range or redaction change reapplies the preferred quality. This replaces any
            // level the user picked by hand.
            UpdateQuality(recordingUserSettings.PreferredQuality);
        }
        
        private void UpdateNotes(IEnumerable<TimelineIcon> icons, IEnumerable<EventModel> events)
        {
            // Notes are generated only for clips with a known camera. Existing text, whether
            // user-edited or generated earlier, is never overwritten.
            if (!End.HasValue || Camera?.Id is null || !string.IsNullOrWhiteSpace(Notes))
            {
                return;
            }

            var list = new List<string>();
            foreach (var eventModel in events)
            {
                // Only events that carry metadata contribute an entry.
                if (eventModel.HasMetadata)
                {
                    list.Add(
                        $"{nameof(Resources.Metadata)}{Environment.NewLine}" +
                        $"{eventModel.StartInPage.ToLocalTime()}{Environment.NewLine}" +

                        $"{Resources.MethodOfActivation.FormatUI(eventModel.TriggerType)}{Environment.NewLine}" +
                        $"{eventModel.CoordinatesOn}{Environment.NewLine}" +
                        $"{eventModel.CoordinatesOff}{Environment.NewLine}" +

                        $"{string.Join(", ", eventModel.EventCategories.OrderByDescending(c => c.KeepTime).Convert(c => c.Name))}{Environment.NewLine}" +
                        $"{eventModel.Description}{Environment.NewLine}");
                }
            }

            // Bookmarks follow the event entries, in timeline order. Other icon types are ignored.
            var bookmarks = icons.OfType<BookmarkInfo>().OrderBy(i => i.Position).ToList();
            foreach (var bookmark in bookmarks)
            {
                list.Add($"{bookmark.Name}{Environment.NewLine}" +
                         $"{bookmark.LocalTime.ToLocalTime()}{Environment.NewLine}" +
                         $"{bookmark.Description}");
            }

            // Entries are separated by a single newline. If nothing qualifies, Notes stays empty.
            Notes += string.Join(Environment.NewLine, list);
        }

        private static string FormatDateTimeOnTwoLines(DateTime dateTimeToDisplay)
        {
            // The "T" pattern is the culture's long time, which usually includes seconds. The time
            // goes on the first line and the date on the second.
            var hoursAndMinutes = dateTimeToDisplay.ToString("T", CultureInfo.CurrentCulture);
            var date = dateTimeToDisplay.ToString("d", CultureInfo.CurrentCulture);

            return hoursAndMinutes + Environment.NewLine + date;
        }

        /// <summary>
        /// Overlays count as removable only on H264 recordings at the selected quality. With no
        /// quality selected, this is false.
        /// </summary>
        private bool SelectedQualityHasRemovableOverlays() => Recordings.Where(r =>
        {
            if (this.QualityLevel.HasValue)
            {
                return r.QualityLevel == this.QualityLevel.Value && r.VideoTrackDto?.Encoding == VideoEncodingDto.H264;
            }

            return false;
        }).Any(r => r.HasRemovableOverlays);
    }
}
