/*
 * A timeline icon for one body-worn recording event, built either from a server DTO or from an
 * export request. It keeps the raw metadata in change-notifying properties. From these it derives
 * labelled display strings, a long-description flag, a filter-dependent fill color and a lazily
 * fetched snapshot. The fill color is computed on read from the user's timeline filter but only
 * cached into FillBrush by UpdateColor, so that method must run again when the filter or
 * categories change. The snapshot loads on a thread-pool task the first time it is read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Client.Common.Cameras.Data;
using Client.Common.UI.Controls.TimeLine;
using Client.Properties;
using Client.Themes;
using Client.Views.Tab.Playback;
using Client.Views.Tab.Playback.Settings;
using WindowsClientApi.Services.EventCategories;
using WindowsClientApi.VideoSourceHandling.Bodyworn;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Bookmarks;
using Fonts = Telvonex.UI.Components.Fonts;

namespace Client.Common.Cache.BodyWornMetadata
{
    public class BodyWornMetadataInfo : TimelineIcon, IFilterable
    {
        /// <summary>
        /// Description limits: 128 characters or 3 lines when a GPS line is shown, 256 characters
        /// or 6 lines when neither is shown.
        /// </summary>
        private const int MaxDescriptionLength = 128;
        private const int MaxDescriptionLengthNoGps = 256;

        private const int MaxDescriptionLines = 3;
        private const int MaxDescriptionLinesNoGps = 6;

        private readonly IRecordingUserSettings recordingUserSettings;
        private readonly IRecordingInformationSnapshotService bodyWornMetadataSnapshotService;

        public BodyWornMetadataInfo(
            IRecordingUserSettings recordingUserSettings,
            IThemeImageCache themeImageCache,
            IRecordingInformationSnapshotService bodyWornMetadataSnapshotService,
            IEventTypeCacheService eventTypeCacheService,
            BodyWornMetadataInfoDto dto)
               : base(dto.Id, dto.Version, dto.ServerId, new CameraId(dto.CameraId, dto.ServerId), FilterKey,
                      dto.ActivationTime,
                      themeImageCache.GetCachedImage(Client.Themes.StyleKeys.AcsImageKeys.AcsBookmarkMark),
                      new Size(7, 9),
                      Fonts.TimelineIcons.TagIconUnicodeString)
        {
            // Resolves the recorded event type from the cache by the DTO's type key; its color is
            // a fallback for the fill color.
            this.RecordedEventType = eventTypeCacheService.EventTypes[dto.Type];
            this.SequenceId = dto.SequenceId;
            this.recordingUserSettings = recordingUserSettings;
            this.bodyWornMetadataSnapshotService = bodyWornMetadataSnapshotService;

            this.ActivationType = dto.ActivationType;
            this.UserName = dto.UserName;
            this.Description = dto.Description;
            this.CoordinatesOn = dto.CoordinatesOn;
            this.CoordinatesOff = dto.CoordinatesOff;
            this.EventCategories = dto.EventCategories;
            this.AuditTrail = dto.AuditTrail;
            this.Bookmarks = dto.Bookmarks;

            this.ToolTipViewType = typeof(BodyWornMetadataToolTipView);
            this.TogglePopupCommand = new RelayCommand(() => this.IsPopupOpen = !this.IsPopupOpen);

            // Runs last because FillColor reads EventCategories and RecordedEventType, which must
            // be assigned first.
            this.UpdateColor();
        }

        // Export related
        public BodyWornMetadataInfo(
            IRecordingUserSettings recordingUserSettings,
            IThemeImageCache themeImageCache,
            ExportRequestTimelineIconDto timelineIconDto,
            CameraModel cameraModel)
               : base(0, 0, cameraModel.ServerId, new CameraId(cameraModel.Id, cameraModel.ServerId), FilterKey,
                      timelineIconDto.Position,
                      themeImageCache.GetCachedImage(Client.Themes.StyleKeys.AcsImageKeys.AcsBookmarkMark),
                      new Size(7, 9),
                      Fonts.TimelineIcons.TagIconUnicodeString)
        {
            // Export constructor: uses ids 0 and the camera model's ids, and leaves the snapshot
            // service, RecordedEventType, SequenceId and Bookmarks unset, so the fill color
            // depends only on event categories, falling back to the manual event color.
            this.recordingUserSettings = recordingUserSettings;

            this.ActivationType = timelineIconDto.ActivationType;
            this.UserName = timelineIconDto.Name;
            this.Description = timelineIconDto.Description;
            this.CoordinatesOn = timelineIconDto.GpsCoordinatesOn;
            this.CoordinatesOff = timelineIconDto.GpsCoordinatesOff;
            this.EventCategories = timelineIconDto.EventCategories;
            this.AuditTrail = timelineIconDto.AuditTrail;

            this.ToolTipViewType = typeof(BodyWornMetadataToolTipView);
            this.TogglePopupCommand = new RelayCommand(() => this.IsPopupOpen = !this.IsPopupOpen);

            this.UpdateColor();
        }

        public ICommand TogglePopupCommand { get; set; }

        public string ActivationType
        {
            get
            {
                // Stores the raw value but returns it prefixed with a localized label, or an empty
                // string when the value is blank.
                string activationType = this.Get<string>();

                return string.IsNullOrWhiteSpace(activationType)
                     ? string.Empty
                     : $"{Resources.BodyWorn_MethodOfActivation}: {activationType}";
            }
            set => this.Set(value);
        }

        public bool IsRecordingLocked
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        public bool HasMoreInformation
        {
            get
            {
                // Because the labelled getters return empty strings for blank values, this is true
                // only when some raw value is non-blank, the description is non-empty or there are
                // bookmarks.
                return !string.IsNullOrEmpty(this.ActivationType)
                    || !string.IsNullOrEmpty(this.GpsCoordinatesOn)
                    || !string.IsNullOrEmpty(this.GpsCoordinatesOff)
                    || !string.IsNullOrEmpty(this.Description)
                    || !this.Bookmarks.IsEmpty()
                    ;
            }
        }

        public DateTime LocalTime => this.Position.ToLocalTime();
        public DateTime Time => this.Position;

        public string UserName
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        public string Description
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        public bool LongDescription
        {
            get
            {
                // Worked example: a 200-character, 2-line description counts as long when a GPS
                // line is shown (200 > 128) but not when none is (200 <= 256 and 2 <= 6).
                if (Description == null)
                {
                    return false;
                }

                if (this.GpsCoordinatesOn.IsEmpty() && this.GpsCoordinatesOff.IsEmpty())
                {
                    // The line count is the number of parts from splitting on newline, so four
                    // lines give 4.
                    return Description.Split('\n').Length > MaxDescriptionLinesNoGps || Description.Length > MaxDescriptionLengthNoGps;
                }

                return Description.Split('\n').Length > MaxDescriptionLines || Description.Length > MaxDescriptionLength;
            }
        }

        public string GpsCoordinatesOn
        {
            get
            {
                // Same labelling as ActivationType: empty when the coordinates are blank,
                // otherwise a localized prefix plus the raw value.
                return string.IsNullOrWhiteSpace(this.CoordinatesOn)
                     ? string.Empty
                     : $"{Resources.BodyWorn_LocationAtActivation}: {this.CoordinatesOn}";
            }
        }

        public string CoordinatesOn
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        public bool IsPopupOpen
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        public string GpsCoordinatesOff
        {
            get
            {
                return string.IsNullOrWhiteSpace(this.CoordinatesOff)
                     ? string.Empty
                     : $"{Resources.BodyWorn_LocationAtDeactivation}: {this.CoordinatesOff}";
            }
        }

        public string CoordinatesOff
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        public IReadOnlyList<EventCategoryDto> EventCategories
        {
            get => this.Get<IReadOnlyList<EventCategoryDto>>();
            set => this.Set(value);
        }

        public RecordedEventType RecordedEventType { get; set; }

        public string AuditTrail
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        public Brush FillBrush
        {
            get => this.Get<Brush>();
            set => this.Set(value);
        }

        public int SequenceId { get; set; }
        public IList<DateTime> Bookmarks { get; set; }

        public Color FillColor
        {
            get
            {
                var filteredCategoryColor = this.GetFilteredColor(this.recordingUserSettings.TimelineFilter);

                // When filtering leaves no color, falls back to the color for manual duration
                // events.
                return filteredCategoryColor ?? TimelineTypeHelper.GetDurationEventColor(EventType.Manual);
            }
        }

        public ImageSource Snapshot
        {
            get
            {
                // Returns the current value; when it is null a background fetch starts and null is
                // returned, and the fetched image is stored later under this property's name.
                var snapshot = this.Get<ImageSource>();
                if (snapshot is null)
                {
                    this.UpdateSnapshot();
                }

                return snapshot;
            }
        }

        public bool IsLoading
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        /// <summary>
        /// Passed to the base constructor as this icon's filter key.
        /// </summary>
        public static string FilterKey => "BodyWornMetadata";

        public object[] GetFilterableObjects()
        {
            // Gathers display text for text filtering, including the time formatted in the current
            // culture and the names of the event categories.
            var filterables = new List<object>()
            {
                this.ActivationType,
                this.LocalTime.ToString(CultureInfo.CurrentCulture),
                this.GpsCoordinatesOn,
                this.GpsCoordinatesOff,
                this.AuditTrail,
                this.Description,
                this.UserName,
            };
            filterables.AddRange(this.EventCategories.Convert(e => e.Name));
            return filterables.ToArray();
        }


        public void UpdateColor()
        {
            // Freezing makes the brush read-only and usable from any thread.
            var solidBrush = new SolidColorBrush(this.FillColor);
            solidBrush.Freeze();
            this.FillBrush = solidBrush;
        }

        /// <summary>
        /// With no filter, a category color wins over the event type color. With a filter,
        /// categories and an event type whose FilterKey is in the filter are ignored first; for
        /// example, filter {X} with categories keyed X and Y leaves only Y to choose a color from.
        /// </summary>
        private Color? GetFilteredColor(IEnumerable<string> filterTypes)
        {
            if (filterTypes == null || !filterTypes.Any())
            {
                var categoryColor = TimelineTypeHelper.GetEventCategoryColor(this.EventCategories);
                // Either may be null, so the caller gets null when neither has a color.
                return categoryColor ?? this.RecordedEventType?.Color;
            }

            var notFilteredCategoriesDto = this.EventCategories?.Where(ec => !filterTypes.Contains(ec.FilterKey)).ToList();
            var filteredCategoryColor = TimelineTypeHelper.GetEventCategoryColor(notFilteredCategoriesDto);
            var filteredRecordedEventTypeColor = this.RecordedEventType != null && !filterTypes.Contains(this.RecordedEventType.FilterKey)
                                               ? this.RecordedEventType?.Color
                                               : default;

            return filteredCategoryColor ?? filteredRecordedEventTypeColor;
        }

        private void UpdateSnapshot()
        {
            // Repeated reads of Snapshot while a fetch runs return early here, so only one fetch
            // is in flight.
            if (this.IsLoading)
            {
                return;
            }

            this.IsLoading = true;
            Task.Run(async () =>
            {
                try
                {
                    // The fetch is not cancellable; the result is stored under the Snapshot name,
                    // which the getter reads.
                    this.Set(await this.bodyWornMetadataSnapshotService.GetSnapshotAsync(this.CameraId.DatabaseId, this.ServerId, this.Time, CancellationToken.None), nameof(this.Snapshot));
                }
                catch (Exception exception) when (exception.IsNotFatal())
                {
                    // On failure the snapshot stays null, so the next read of Snapshot starts
                    // another fetch.
                    Log.Info("Unable to fetch body worn recording snapshot");
                }
                finally
                {
                    // Cleared in finally so a failed fetch does not block later attempts.
                    this.IsLoading = false;
                }
            }).CrashOnFaulted();
        }
    }
}
