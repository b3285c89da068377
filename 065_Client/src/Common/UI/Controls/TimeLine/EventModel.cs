/*
 * Represents one event bar on a camera's recording timeline. An event is either a plain EventType
 * from the short constructor, or a server-recorded event with a RecordedEventType, categories,
 * coordinates and a description. The full constructor works out the filter keys and a
 * display-sorted category list once. The name, color and metadata properties fall back from
 * categories to the recorded type to the plain EventType. GetFilteredColor picks a color after
 * leaving out filtered keys, and Equals and Clone both branch on whether RecordedEventType is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Telvonex.UI;
using Client.Common.Cameras.Data;
using WindowsClientApi.Services.EventCategories;

namespace Client.Common.UI.Controls.TimeLine
{
    public class EventModel : RecordingEventModelBase
    {
        /// <summary>
        /// Short form for events known only by EventType. RecordedEventType, EventCategories,
        /// FilterTypes and SortedEventCategories stay null, so the properties below fall back to
        /// the EventType helpers.
        /// </summary>
        public EventModel(
            CameraModel camera,
            EventType eventType,
            DateTime? start,
            DateTime? end,
            DateTime pageStart,
            DateTime pageEnd)
            : base(camera, start, end, pageStart, pageEnd)
        {
            EventType = eventType;
        }

        public EventModel(int id,
            CameraModel camera,
            RecordedEventType eventType,
            DateTime? start,
            DateTime? end,
            DateTime pageStart,
            DateTime pageEnd,
            string triggerType,
            IReadOnlyList<EventCategoryDto> eventCategories,
            string coordinatesOn,
            string coordinatesOff,
            string description,
            bool isHidden = false)
            : base(camera, start, end, pageStart, pageEnd)
        {
            Id = id;
            RecordedEventType = eventType;
            TriggerType = triggerType;
            EventCategories = eventCategories;
            CoordinatesOn = coordinatesOn;
            CoordinatesOff = coordinatesOff;
            Description = description;
            IsHidden = isHidden;

            var eventTypeCategoryId = 0; // Using 0 since no real event category have negative id.
            // The recorded type's key comes first, followed by each category's key in list order;
            // with null categories the list holds only the type key. Example: type key "Motion"
            // with category keys "A" and "B" gives ["Motion", "A", "B"]. RecordedEventType must be
            // non-null here, or reading FilterKey throws.
            FilterTypes = new List<string> { RecordedEventType.FilterKey }.Concat(EventCategories?.Select(e => e.FilterKey) ?? Enumerable.Empty<string>()).ToList();
            SortedEventCategories = EventCategories?
                .Append(new EventCategoryDto(eventTypeCategoryId, string.Empty, RecordedEventType.Name, RecordedEventType.Color.ToString(System.Globalization.CultureInfo.InvariantCulture), null, null, 0))
                .OrderBy(ec => ec.Color is null)
                .ThenBy(ec => ec.Id == eventTypeCategoryId) // Place RecordedEventType at top if no other categories are found
                .ThenByDescending(ec => ec.KeepTime)
                .ThenBy(ec => ec.Name)
                .ToList();
        }

        public int Id { get; set; }
        public EventType EventType { get; }
        public RecordedEventType RecordedEventType { get; }
        public string TriggerType { get; }
        public IReadOnlyList<EventCategoryDto> EventCategories { get; }
        public IReadOnlyList<EventCategoryDto> SortedEventCategories { get; }
        public string CoordinatesOn { get; }
        public string CoordinatesOff { get; }
        public string Description { get; }
        public IReadOnlyList<string> FilterTypes { get; }
        public bool IsHidden { get; }

        /// <summary>
        /// A non-empty trigger type takes priority over the type name.
        /// </summary>
        public string DisplayName => string.IsNullOrEmpty(TriggerType)
            ? EventTypeName
            : TriggerType;

        public string EventTypeName => RecordedEventType?.Name ?? TypeExtensions.GetEventTypeName(EventType);

        /// <summary>
        /// Uses only the recorded type color or the EventType default, unlike FillColor, which
        /// first asks the category helper.
        /// </summary>
        public Brush FillBrush =>
            new SolidColorBrush(RecordedEventType?.Color ?? TimelineTypeHelper.GetDurationEventColor(EventType));

        public Color FillColor =>
            TimelineTypeHelper.GetEventCategoryColor(EventCategories) ??
            RecordedEventType?.Color ?? TimelineTypeHelper.GetDurationEventColor(EventType);

        /// <summary>
        /// True as soon as any one of trigger type, either coordinate string, description or a
        /// non-empty category list is present.
        /// </summary>
        public bool HasMetadata =>
            !(string.IsNullOrEmpty(TriggerType) && string.IsNullOrEmpty(CoordinatesOn) &&
              string.IsNullOrEmpty(CoordinatesOff) && (EventCategories == null || !EventCategories.Any()) &&
              string.IsNullOrEmpty(Description));

        /// <summary>
        /// With no filters this returns the unfiltered FillColor. Otherwise the color comes from
        /// the categories whose keys are not filtered, then from the recorded type if its key is
        /// not filtered. It is null when the helper finds no color and the type key is filtered.
        /// </summary>
        public Color? GetFilteredColor(IEnumerable<string> filterTypes) =>
            (filterTypes == null || !filterTypes.Any())
            ? FillColor
            : TimelineTypeHelper.GetEventCategoryColor(
                    EventCategories?.Where(ec => !filterTypes.Contains(ec.FilterKey)).ToList()) ??
                (!filterTypes.Contains(RecordedEventType?.FilterKey) ? RecordedEventType?.Color : null);

        /// <summary>
        /// Recorded events match only on the same RecordedEventType instance, so equal-looking
        /// types from separate cache refreshes differ. Plain events compare by EventType value, and
        /// both kinds also need the base comparison.
        /// </summary>
        public override bool Equals(RecordingEventModelBase other) =>
            (RecordedEventType == null
                ? EventType == (other as EventModel)?.EventType
                : ReferenceEquals(RecordedEventType, (other as EventModel)?.RecordedEventType)) && base.Equals(other);

        /// <summary>
        /// Picks the constructor by the same RecordedEventType test as Equals. The category list
        /// and strings are passed on by reference, while FilterTypes and SortedEventCategories are
        /// rebuilt.
        /// </summary>
        public override object Clone()
        {
            if (RecordedEventType == null)
            {
                return new EventModel(Camera, EventType, Start, End, PageStart, PageEnd);
            }
            return new EventModel(Id, Camera, RecordedEventType, Start, End, PageStart, PageEnd, TriggerType, EventCategories, CoordinatesOn, CoordinatesOff, Description, IsHidden);
        }
    }
}
