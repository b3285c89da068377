/*
 * Represents one export row: an event on a camera, the recordings available for it at several
 * quality levels, the time window to export, notes, and the target video and notes paths. The
 * constructor picks a default recording and builds a provisional file name. EnsureValues must run
 * after LimitStart, LimitEnd and EndDate are set; it computes the clipped window, its local times,
 * the event type name, the duration text and the final file name. UpdateNotes and
 * EnsureFileIsUnique then work from that window and name.
 */
namespace Client.Recording.Export
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Windows.Input;
    using Telvonex.Core.Contracts;
    using CA.Core;
    using CA.Core.IO;
    using CA.Core.FileSystem;
    using Client.Common;
    using Client.Common.Cache.Bookmark;
    using Client.Common.Cameras.Data;
    using Client.Common.UI;
    using Client.Common.UI.Controls.TimeLine;
    using Client.Common.UI.Controls.TimeLine.TimelineFilter;
    using Client.Properties;
    using Client.Recording.Export.Private;
    using Client.Recording.Settings;
    using Telvonex.UI.Mvvm;
    using EditExportNotesDialog = Client.Recordings.Export.Private.EditExportNotesDialog;

    public class ExportRecordingViewModel : ViewModelBase, IFilterable, IEquatable<ExportRecordingViewModel>
    {
        public ExportRecordingViewModel(
            IRecordingUserSettings recordingUserSettings,
            IBookmarkCacheService bookmarkCacheService,
            IViewService viewService,
            EventModel eventModel,
            IReadOnlyList<RecordingModel> recordingModels)
        {
            // Null or empty lists are rejected, since the constructor immediately takes the first
            // element.
            Parameter.RequiresNotNull(recordingModels);
            Parameter.Requires(recordingModels.Any());

            this.recordingUserSettings = recordingUserSettings;
            this.bookmarkCacheService = bookmarkCacheService;
            this.viewService = viewService;
            // Sorted ascending by QualityLevel, so the default RecordingModel is the one with the
            // smallest QualityLevel value.
            this.RecordingModels = recordingModels.OrderBy(r => r.QualityLevel).ToList();
            this.RecordingModel = this.RecordingModels.First();
            this.EventModel = eventModel;
            this.EditNotesCommand = new RelayCommand(this.EditNotes);
            this.Notes = string.Empty;
            // LocalStart has not been set by this point, so the first file name carries its unset
            // date until EnsureValues recomputes it.
            this.UpdateFileName();
        }

        /// <summary>
        /// Gets the edit notes command.
        /// </summary>
        /// <value>The edit notes command.</value>
        public ICommand EditNotesCommand { get; }

        /// <summary>
        /// Gets or sets notes about the export.
        /// </summary>
        /// <value>Notes about the export.</value>
        public string Notes
        {
            get { return this.Get<string>(); }
            set { this.Set(value); }
        }

        /// <summary>
        /// The filename to create for the exported video.
        /// </summary>
        public string File
        {
            get { return this.Get<string>(); }
            set { this.Set(value); }
        }

        /// <summary>
        /// The filename to create for the exported notes.
        /// </summary>
        public string NoteFile
        {
            get { return this.Get<string>(); }
            set { this.Set(value); }
        }

        public RecordingModel RecordingModel
        {
            get { return this.Get<RecordingModel>(); }
            set { this.Set(value); }
        }

        public IReadOnlyList<RecordingModel> RecordingModels { get; }

        public EventModel EventModel { get; }

        /// <summary>
        /// Gets the start, always in utc.
        /// </summary>
        /// <value>The start.</value>
        public DateTime Start
        {
            get { return this.Get<DateTime>(); }
            private set { this.Set(value); }
        }

        /// <summary>
        /// Gets the start, in local time.
        /// </summary>
        /// <value>The start.</value>
        public DateTime LocalStart
        {
            get { return this.Get<DateTime>(); }
            private set { this.Set(value); }
        }

        /// <summary>
        /// Gets the end, in utc.
        /// </summary>
        /// <value>The end.</value>
        public DateTime End
        {
            get { return this.Get<DateTime>(); }
            private set { this.Set(value); }
        }

        /// <summary>
        /// Gets the end, in local time.
        /// </summary>
        /// <value>The end in local time.</value>
        public DateTime LocalEnd
        {
            get { return this.Get<DateTime>(); }
            private set { this.Set(value); }
        }

        public string EventTypeName
        {
            get { return this.Get<string>(); }
            private set { this.Set(value); }
        }

        public string DurationString
        {
            get { return this.Get<string>(); }
            private set { this.Set(value); }
        }

        public DateTime? LimitStart
        {
            get { return this.Get<DateTime?>(); }
            set { this.Set(value); }
        }

        public DateTime? LimitEnd
        {
            get { return this.Get<DateTime?>(); }
            set { this.Set(value); }
        }

        public DateTime EndDate
        {
            get { return this.Get<DateTime>(); }
            set { this.Set(value); }
        }

        /// <summary>
        /// Base name without folder or extension, shared by the video and notes paths and rebuilt
        /// by UpdateFileName.
        /// </summary>
        private string fileName;

        /// <summary>
        /// Rebuilds both paths from the base name before asking for unique names, so repeated calls
        /// start from the plain name rather than from an already adjusted one.
        /// </summary>
        public void EnsureFileIsUnique()
        {
            this.File = Path.Combine(this.recordingUserSettings.ExportVideoPath, this.fileName + ".asf");
            this.NoteFile = Path.Combine(this.recordingUserSettings.ExportVideoPath, this.fileName + ".txt");

            this.File = FileUtilities.GetUniqueFileName(this.File);
            this.NoteFile = FileUtilities.GetUniqueFileName(this.NoteFile);
        }

        /// <summary>
        /// Order matters: Start and End come first because the local times, the duration and the
        /// file name are derived from them, and the file name uses LocalStart.
        /// </summary>
        public void EnsureValues()
        {
            this.Start = this.GetStart();
            this.End = this.GetEnd();
            this.LocalStart = this.Start.ToLocalTime();
            this.LocalEnd = this.End.ToLocalTime();
            // Yields an empty string when there is no event model or its type has no name.
            this.EventTypeName = (this.EventModel != null ? EventTypeExtensions.GetEventTypeName(this.EventModel.EventType) : null) ?? string.Empty;
            // For example, a window from 10:00:00 to 10:02:30 gives a span of two and a half
            // minutes, which ToDescription turns into text.
            this.DurationString = (this.End - this.Start).ToDescription();
            this.UpdateFileName();
        }

        /// <summary>
        /// Values the list filter matches against. Reading the camera and quality names requires a
        /// RecordingModel with a Camera.
        /// </summary>
        public object[] GetFilterableObjects()
        {
            return new object[]
            {
                this.End,
                this.Start,
                this.RecordingModel.Camera.Name,
                this.DurationString,
                this.EventTypeName,
                this.RecordingModel.QualityLevelName,
                this.Notes
            };
        }

        /// <summary>
        /// Two rows are equal when their event and recording models compare equal with == and their
        /// computed start and end are the same.
        /// </summary>
        public bool Equals(ExportRecordingViewModel other)
        {
            if (other == null)
            {
                return false;
            }

            return this.EventModel == other.EventModel && this.RecordingModel == other.RecordingModel && this.Start == other.Start && this.End == other.End;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            // Reference identity short-circuits. Otherwise the runtime types must match exactly,
            // so a subclass instance never equals a base instance.
            return this == obj || obj.GetType() == this.GetType() && this.Equals((ExportRecordingViewModel)obj);
        }

        /// <summary>
        /// Mixes start, end, camera id, server id and event type with a multiply-by-397-and-XOR
        /// step inside unchecked, so overflow wraps instead of throwing.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = this.Start.GetHashCode();
                hashCode = (hashCode * 397) ^ this.End.GetHashCode();
                hashCode = ((hashCode * 397) ^ this.RecordingModel.Camera.Id?.GetHashCode()) ?? 0;
                hashCode = (hashCode * 397) ^ this.RecordingModel.Camera.ServerId.GetHashCode();
                hashCode = (hashCode * 397) ^ this.EventModel.EventType.GetHashCode();

                return hashCode;
            }
        }

        private readonly IRecordingUserSettings recordingUserSettings;
        private readonly IBookmarkCacheService bookmarkCacheService;
        private readonly IViewService viewService;

        /// <summary>
        /// Fills notes from bookmarks only when the notes are blank and the timeline filter does
        /// not contain the bookmarks filter type; otherwise the notes are left as they are.
        /// </summary>
        public void UpdateNotes()
        {
            if (!string.IsNullOrWhiteSpace(this.Notes) ||
                this.recordingUserSettings.TimelineFilter.Contains(FilterType.Bookmarks))
            {
                return;
            }

            // Queries the bookmark cache for this camera within Start and End, so EnsureValues
            // should already have run.
            var bookmarks = this.bookmarkCacheService.GetBookmarkInfoList(new List<CameraModel> { this.RecordingModel.Camera }, this.Start, this.End, this.EndDate);
            foreach (var bookmark in bookmarks)
            {
                // Each bookmark appends three lines (name, local time, description), so two
                // bookmarks add six lines in the order returned.
                this.Notes += bookmark.Name + Environment.NewLine + bookmark.LocalTime + Environment.NewLine + bookmark.Description + Environment.NewLine;
            }
        }

        /// <summary>
        /// Highest picks the smallest QualityLevel value and Lowest the largest; any other
        /// preference keeps the current recording.
        /// </summary>
        public void UpdateQuality(PreferredQuality preferredQuality)
        {
            if (preferredQuality == PreferredQuality.Highest)
            {
                this.RecordingModel =
                    this.RecordingModels.OrderBy(o => o.QualityLevel)
                        .First();
            }
            else if (preferredQuality == PreferredQuality.Lowest)
            {
                this.RecordingModel =
                    this.RecordingModels.OrderByDescending(o => o.QualityLevel)
                        .First();
            }
        }

        /// <summary>
        /// Clips the event's real end to LimitEnd when one is set. With a real end of 10:05 and
        /// LimitEnd 10:03 the result is 10:03, while LimitEnd 10:08 leaves 10:05.
        /// </summary>
        private DateTime GetEnd()
        {
            var realEnd = this.EventModel.GetRealEnd(this.EndDate);
            if (this.LimitEnd != null)
            {
                return this.LimitEnd.Value < realEnd ? this.LimitEnd.Value : realEnd;
            }

            return realEnd;
        }

        /// <summary>
        /// Mirrors GetEnd by taking the later of LimitStart and the event's start in the page. With
        /// a start of 09:58 and LimitStart 10:00, the export begins at 10:00.
        /// </summary>
        private DateTime GetStart()
        {
            if (this.LimitStart != null)
            {
                return this.LimitStart.Value > this.EventModel.StartInPage ? this.LimitStart.Value : this.EventModel.StartInPage;
            }
            
            return this.EventModel.StartInPage;
        }

        /// <summary>
        /// Edits a copy in a modal dialog. The notes change only when the dialog returns true, so a
        /// false or null result discards the edit.
        /// </summary>
        private void EditNotes()
        {
            var editExportNotesViewModel = new EditExportNotesViewModel { Notes = this.Notes };
            var result = this.viewService.ShowDialog<EditExportNotesDialog>(this, editExportNotesViewModel);

            if (result != true)
            {
                return;
            }

            this.Notes = editExportNotesViewModel.Notes;
        }

        private void UpdateFileName()
        {
            // Joins the camera name and the local start with one space, after the path utilities
            // make each usable in a file name. Both paths then share this name in the export
            // folder, with .asf and .txt extensions.
            this.fileName = string.Format(
                CultureInfo.InvariantCulture,
                "{0} {1}",
                PathUtilities.GetSafeFileName(this.EventModel.Camera.Name),
                PathUtilities.GetSafeDateTimeString(this.LocalStart));

            this.File = Path.Combine(this.recordingUserSettings.ExportVideoPath, this.fileName + ".asf");
            this.NoteFile = Path.Combine(this.recordingUserSettings.ExportVideoPath, this.fileName + ".txt");
        }
    }
}
