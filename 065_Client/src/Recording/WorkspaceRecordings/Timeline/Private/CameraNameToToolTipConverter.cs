using System;
using System.Globalization;
using System.Windows.Data;
using Client.Properties;

namespace Client.Recording.WorkspaceRecordings.Timeline.Private
{
    /// <summary>
    /// One-way converter that builds the drag-and-drop tooltip; ConvertBack throws, so a binding
    /// using it must not be two-way.
    /// </summary>
    class CameraNameToToolTipConverter : IValueConverter
    {
        /// <summary>
        /// Takes a string containing the camera name, inserts the camera name into the drag and drop tool tip format and returns this string as result
        /// </summary>
        /// <param name="value">camera name</param>        
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var format = Resources.Timeline_DragAndDropToolTipFormat;
            // The camera name fills {0} and the split-view hint fills {1}; a null name formats as
            // an empty string.
            return string.Format(culture, format, value, Resources.Timeline_DragAndDropToShowInSplitView);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
