/*
 * Turns a list of event categories into one display string for WPF binding, sorted by descending
 * KeepTime and then by name. With no parameter, all the names are joined with commas. With a
 * numeric parameter, the text fits within that many characters (at least 10) by showing leading
 * names plus ", +N" for the ones hidden. Other values or non-numeric parameters leave the target
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using WindowsClientApi.Services.EventCategories;

namespace Client.Views.Tab.Playback.BodyWornMetadata.Converters
{
    internal class EventCategoriesToStringConverter : IValueConverter
    {
        private const int MinSupportedCharLimit = 10;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is not IReadOnlyList<EventCategoryDto> categories)
                return Binding.DoNothing;

            var sortedCategories = categories
                .OrderByDescending(s => s.KeepTime)
                .ThenBy(s => s.Name)
                .ToList();
            
            if (parameter == null)
                return string.Join(", ", sortedCategories.Select(e => e.Name));

            // The parameter must be a string, because of the cast.
            if (!int.TryParse((string)parameter, out var charLimit))
                return Binding.DoNothing;

            charLimit = Math.Max(charLimit, MinSupportedCharLimit);

            return TruncateWithEllipsisAndRemainder(sortedCategories.Convert(c => c.Name), charLimit);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        
        private string TruncateWithEllipsisAndRemainder(IReadOnlyList<string> categoryNames, int charLimit)
        {
            if (categoryNames.Count == 0)
                return string.Empty;
            
            int numCategoriesShown = 0;
            int remainingCategories = 0;

            for (int i = 1; i <= categoryNames.Count; ++i)
            {
                // Cost of the first i names joined by ", ". For example, "Alpha","Bravo","Charlie"
                // with a limit of 14: i=1 gives 5+4=9 and fits, and i=2 gives 12+4=16 and does
                // not, so the result is "Alpha, +2".
                var newCharCount = categoryNames.Take(i).Sum(x => x.Length + 2) - 2; 
                remainingCategories = categoryNames.Count - i;
                if (newCharCount + GetRemainderSuffix(remainingCategories).Length > charLimit)
                {
                    numCategoriesShown = i - 1;
                    // The name that did not fit also counts as hidden.
                    remainingCategories++; //the additional ellipsis
                    break;
                }

                numCategoriesShown = i;
            }

            if (numCategoriesShown == categoryNames.Count)
                return string.Join(", ", categoryNames);
            
            if (numCategoriesShown == 0)
            {
                // Not even the first name fits, so it is cut, and the count covers only the other
                // names. Because that name failed the test with a shorter suffix, the slice always
                // ends inside it, e.g. "Emergencyresponse" with a limit of 10 gives "Emergen...".
                string suffix = "..." + GetRemainderSuffix(remainingCategories - 1);
                return categoryNames
                           .First()[..(charLimit - suffix.Length)] + suffix;
            }

            return string.Join(", ", categoryNames.Take(numCategoriesShown)) + GetRemainderSuffix(remainingCategories);
        }

        private string GetRemainderSuffix(int remainingCategories)
        {
            if (remainingCategories == 0)
                return string.Empty;

            return $", +{remainingCategories}";
        }
    }
}
