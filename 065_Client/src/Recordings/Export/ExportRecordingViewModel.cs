/*
 * View model for one event's recording as offered for export. It keeps the available recordings
 * sorted by quality level. When EnsureValues is called, it computes the clipped start and end, the
 * local times, the duration and the event type name, and fills the notes from bookmarks when they
 * are blank. It also builds .asf and .txt target paths. EnsureValues reads EndDate and the
 * optional limits, so set them first; equality and the filter text rest on the values it computes.
 */
using CA.Core.FileSystem;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Client.Common.Cache.Bookmark;
using Client.Common.UI.Controls.TimeLine;
using Client.Recordings.Export.Private;
using Client.Views.Navigation.Playback.Settings;
using CA.Core.IO;
using Client.Common.UI;

namespace Client.Recordings.Export
{
    public class ExportRecordingViewModel : ViewModelBase, IFilterable, IEquatable<ExportRecordingViewModel>
    {
        private readonly IRecordingUserSettings recordingUserSettings;
        private readonly IBookmarkCacheService bookmarkCacheService;
        private readonly IViewService viewService;
        private string fileName;

        public ExportRecordingViewModel(IRecordingUserSettings recordingUserSettings, IBookmarkCacheService bookmarkCacheService, IViewService viewService, EventModel eventModel, IReadOnlyList<RecordingModel> recordingModels)
        {
            Parameter.RequiresNotNull(recordingModels);
            // At least one recording is required because the constructor and UpdateQuality call
            // First on the list.
            Parameter.Requires(recordingModels.Any());
            
            this.recordingUserSettings = recordingUserSettings;
            this.bookmarkCacheService = bookmarkCacheService;
            this.viewService = viewService;

            // Sorted by ascending QualityLevel. UpdateQuality treats the smallest QualityLevel
            // value as highest quality, so the initial pick matches the Highest preference.
            RecordingModels = recordingModels.OrderBy(r => r.QualityLevel).ToList();
            RecordingModel = RecordingModels.First();
            EventModel = eventModel;

            EditNotesCommand = new RelayCommand(EditNotes);
            // Starting empty lets UpdateNotes fill Notes from bookmarks. Once Notes holds
            // non-blank text, bookmarks are not appended.
            Notes = string.Empty;
        }

        public ICommand EditNotesCommand { get; }

        public string Notes
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public string File
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public string NoteFile
        {
            get { return Get<string>(); }
            set { Set(value); }
        }
        
        public RecordingModel RecordingModel
        {
            get { return Get<RecordingModel>(); }
            set { Set(value); }
        }

        public IReadOnlyList<RecordingModel> RecordingModels { get; }

        public EventModel EventModel { get; }

        public DateTime Start
        {
            get { return Get<DateTime>(); }
            private set { Set(value); }
        }

        public DateTime LocalStart
        {
            get { return Get<DateTime>(); }
            private set { Set(value); }
        }

        public DateTime End
        {
            get { return Get<DateTime>(); }
            private set { Set(value); }
        }

        public DateTime LocalEnd
        {
            get { return Get<DateTime>(); }
            private set { Set(value); }
        }

        public string EventTypeName
        {
            get { return Get<string>(); }
            private set { Set(value); }
        }

        public string DurationString
        {
            get { return Get<string>(); }
            private set { Set(value); }
        }

        public TimeSpan Duration
        {
            get { return Get<TimeSpan>(); }
            private set { Set(value); }
        }

        public DateTime? LimitStart
        {
            get { return Get<DateTime?>(); }
            set { Set(value); }
        }

        public DateTime? LimitEnd
        {
            get { return Get<DateTime?>(); }
            set { Set(value); }
        }

        public DateTime EndDate
        {
            get { return Get<DateTime>(); }
            set { Set(value); }
        }

        public bool IsVideoRedacted
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public void SetUniqueFilePath(string path)
        {
            // LocalStart is set only by EnsureValues, so call that first, or the name uses the
            // default DateTime. Both paths share one base name: the sanitized camera name, a
            // space, and the sanitized local start.
            fileName = string.Format(CultureInfo.InvariantCulture, "{0} {1}", PathUtilities.GetSafeFileName(EventModel.Camera.Name), PathUtilities.GetSafeDateTimeString(LocalStart));
            File = FileUtilities.GetUniqueFileName(System.IO.Path.Combine(path, fileName + ".asf"));
            NoteFile = FileUtilities.GetUniqueFileName(System.IO.Path.Combine(path, fileName + ".txt"));
        }

        public void EnsureValues()
        {
            Start = GetStart();
            End = GetEnd();

            LocalStart = Start.ToLocalTime();
            LocalEnd = End.ToLocalTime();
            // A null type name becomes an empty string so filtering and display always get text.
            EventTypeName = (EventModel != null ? EventTypeExtensions.GetEventTypeName(EventModel.EventType) : null) ?? string.Empty;
            Duration = End - Start;
            DurationString = Duration.ToDescription();
            
            // Runs after Start and End are set because it queries bookmarks in that range.
            UpdateNotes();
            // Preferences other than Highest and Lowest leave the current RecordingModel in place.
            UpdateQuality(recordingUserSettings.PreferredQuality);
        }

        public Object[] GetFilterableObjects()
        {
            // Uses the current RecordingModel, so a quality change alters the quality level name
            // that filters match.
            return new Object[]
            {
                LocalEnd.ToString(CultureInfo.CurrentCulture),
                LocalStart.ToString(CultureInfo.CurrentCulture),
                RecordingModel.Camera.Name,
                DurationString,
                EventTypeName,
                RecordingModel.QualityLevelName,
                Notes
            };
        }

        public bool Equals(ExportRecordingViewModel other)
        {
            if (other == null)
                return false;
            
            // GetHashCode hashes the camera and event type fields rather than the models. Equal
            // instances share these models, so their hashes agree.
            return EventModel == other.EventModel && RecordingModel == other.RecordingModel && Start == other.Start && End == other.End;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            if (obj.GetType() != GetType())
                return false;

            return Equals((ExportRecordingViewModel)obj);
        }

        public override int GetHashCode()
        {
            // Lets the multiply-by-397 and XOR steps wrap on overflow instead of throwing.
            unchecked
            {
                int hashCode = Start.GetHashCode();
                hashCode = (hashCode * 397) ^ End.GetHashCode();
                hashCode = (hashCode * 397) ^ RecordingModel.Camera.Id?.GetHashCode() ?? 0;
                hashCode = (hashCode * 397) ^ RecordingModel.Camera.ServerId.GetHashCode();
                hashCode = (hashCode * 397) ^ EventModel.EventType.GetHashCode();
                return hashCode;
            }
        }

        public void UpdateQuality(PreferredQuality preferredQuality)
        {
            switch (preferredQuality)
            {
                case PreferredQuality.Highest:
                    // Highest picks the smallest QualityLevel value and Lowest the largest.
                    RecordingModel = RecordingModels.OrderBy(o => o.QualityLevel).First();
                    break;
                case PreferredQuality.Lowest:
                    RecordingModel = RecordingModels.OrderByDescending(o => o.QualityLevel).First();
                    break;
            }
        }

        private void UpdateNotes()
        {
            // Bookmarks are appended only when Notes is blank and the timeline filter does not
            // contain the bookmark filter key.
            if (!string.IsNullOrWhiteSpace(Notes) || recordingUserSettings.TimelineFilter.Contains(BookmarkInfo.FilterKey))
                return;

            var bookmarkInfoList = bookmarkCacheService.GetBookmarkInfoList(new List<Client.Common.Cameras.Data.CameraModel> { RecordingModel.Camera }, Start, End, EndDate);
            foreach (var bookmarkInfo in bookmarkInfoList)
            {
                // Each bookmark adds three lines: its name, local time and description. For
                // example, two bookmarks give six lines.
                Notes += bookmarkInfo.Name + Environment.NewLine + bookmarkInfo.LocalTime + Environment.NewLine + bookmarkInfo.Description + Environment.NewLine;
            }
        }

        private DateTime GetEnd()
        {
            var realEnd = EventModel.GetRealEnd(EndDate);

            if (LimitEnd == null)
                return realEnd;

            // Clips to the earlier of LimitEnd and the event's real end. A limit 5 s before the
            // real end wins, while a limit after it is ignored.
            return LimitEnd.Value < realEnd ? LimitEnd.Value : realEnd;
        }

        private DateTime GetStart()
        {
            if (LimitStart == null)
                return EventModel.StartInPage;

            // Clips to the later of LimitStart and StartInPage, so a limit can shorten the range
            // but never extend it. If the limits cross, Start exceeds End and Duration becomes
            // negative.
            return LimitStart.Value < EventModel.StartInPage ? EventModel.StartInPage : LimitStart.Value;
        }

        private void EditNotes()
        {
            var viewModel = new EditExportNotesViewModel { Notes = Notes };
            // The dialog edits a copy held in a separate view model. Only a true result copies the
            // text back; false or null leaves Notes unchanged.
            var result = viewService.ShowDialog<EditExportNotesDialog>(this, viewModel);
            if (result != true)
                return;

            Notes = viewModel.Notes;
        }
    }
}
