/*
 * View model for one entry of the timeline filter list, built from a module type name, a recorded
 * event type or an event category; FilterType records which. Equality and hashing use FilterType
 * and FilterKey only, so entries with the same key compare equal whatever their title or checked
 * state. Every entry starts checked, and only Title and IsChecked go through the ViewModelBase Get
 * and Set storage; the other properties are fixed at construction.
 */
using System;
using System.Windows.Media;
using Telvonex.UI.Components.Fonts;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Controls.TimeLine.TimelineFilter;
using Client.Properties;
using WindowsClientApi.Services.EventCategories;

namespace Client.Common.UI.Controls.TimeLine
{
    public class TimelineFilterViewModel : ViewModelBase, IEquatable<TimelineFilterViewModel>, IFilterable
    {
        /// <summary>
        /// Module entries get an icon but no Color; names not matched below keep the raw module
        /// type as title and description and get the circle icon.
        /// </summary>
        public TimelineFilterViewModel(string moduleType)
        {
            FilterType = FilterType.Icon;
            FilterKey = moduleType;
            Title = ConvertModuleTitle(moduleType);
            Description = ConvertModuleDescription(moduleType);
            IconName = ConvertModuleIconName(moduleType);
            IsChecked = true;
        }

        public TimelineFilterViewModel(RecordedEventType recordedEventType)
        {
            FilterType = FilterType.EventType;
            FilterKey = recordedEventType.FilterKey;
            Title = recordedEventType.Title;
            // An empty or null description falls back to the title.
            Description = string.IsNullOrEmpty(recordedEventType.Description)
                ? recordedEventType.Title
                : recordedEventType.Description;
            // Stored as a string formatted with the invariant culture, so the value does not
            // depend on the user's locale.
            Color = recordedEventType.Color.ToString(System.Globalization.CultureInfo.InvariantCulture);
            IsChecked = true;
        }

        /// <summary>
        /// Category entries use the name for both title and description and take the color string
        /// as given.
        /// </summary>
        public TimelineFilterViewModel(EventCategoryDto eventCategory)
        {
            FilterType = FilterType.EventCategory;
            FilterKey = eventCategory.FilterKey;
            Title = eventCategory.Name;
            Description = eventCategory.Name;
            Color = eventCategory.Color;
            IsChecked = true;
        }

        public string FilterKey { get; }

        public string Title
        {
            get => Get<string>();
            set => Set(value);
        }

        public FilterType FilterType { get; }

        public string Description { get; }

        public bool IsDurationEvent { get; }

        public string Color { get; }

        public string IconName { get; }

        public bool IsChecked
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Only the title is offered for text filtering, so searches match on the displayed name.
        /// </summary>
        public object[] GetFilterableObjects()
        {
            return new object[]
            {
                Title,
            };
        }

        public bool Equals(TimelineFilterViewModel other)
        {
            // FilterKey is compared under the invariant culture; an EventType entry and an
            // EventCategory entry with the same key differ because their FilterType differs.
            if (FilterType.Equals(other.FilterType) && FilterKey.Equals(other.FilterKey, StringComparison.InvariantCulture))
            {
                return true;
            }

            return false;
        }

        public override int GetHashCode()
        {
            // Built from the same two fields as Equals, with the matching invariant-culture string
            // hash, so equal entries hash alike.
            return FilterType.GetHashCode() ^ FilterKey.GetHashCode(StringComparison.InvariantCulture);
        }

        private static string ConvertModuleTitle(string moduleType)
        {
            switch (moduleType)
            {
                case "Bookmarks":
                    return Resources.ModuleEventType_Bookmark_Title;
                case "SmartSearch":
                    return Resources.ModuleEventType_SearchResult_Title;
                case "ExternalData":
                    return Resources.ModuleEventType_ExternalData_Title;
                case "Keyframe":
                    return Resources.ModuleEventType_KeyFrame_Title;
                default:
                    return moduleType;
            }
        }

        private static string ConvertModuleDescription(string moduleType)
        {
            switch (moduleType)
            {
                case "Bookmarks":
                    return Resources.ModuleEventType_Bookmark_Description;
                case "SmartSearch":
                    return Resources.ModuleEventType_SearchResult_Description;
                case "ExternalData":
                    return Resources.ModuleEventType_ExternalData_Description;
                case "Keyframe":
                    return Resources.ModuleEventType_KeyFrame_Description;
                default:
                    return moduleType;
            }
        }

        private static string ConvertModuleIconName(string moduleType)
        {
            switch (moduleType)
            {
                case "Bookmarks":
                    return TimelineIcons.BookmarkIconName;
                case "SmartSearch":
                // Smart search results and external data share the search icon.
                case "ExternalData":
                    return TimelineIcons.SearchIconName;
                case "Keyframe":
                    return TimelineIcons.DiamondIconName;
                default:
                    return TimelineIcons.CircleIconName;
            }
        }

        private Color? ConvertColorOrNull(string colorHex)
        {
            // Null or empty text gives null without a parse attempt.
            if (string.IsNullOrEmpty(colorHex))
            {
                return null;
            }

            try
            {
                return (Color?)ColorConverter.ConvertFromString(colorHex);
            }
            catch (FormatException)
            {
                return null;
            }
        }
    }
}
