/*
 * Turns a collection of video formats into a sorted array of their display names, for one-way
 * binding.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Data;
using WindowsClientApi.Streaming.MediaStreaming.Obsolete;

namespace Client.Configuration.Cameras.Record.Private.Converters
{
    internal class VideoFormatArrayToStringArrayConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }
            
            // A value of any other type throws InvalidCastException here; an empty collection
            // gives null, not an empty array.
            ObservableCollection<VideoFormatDto> videoFormats = (ObservableCollection<VideoFormatDto>)value;
            if (videoFormats == null || videoFormats.Count == 0)
            {
                return null;
            }

            string[] videoFormatStrings = new string[videoFormats.Count];
            // Each name comes from the single-value converter, so both converters show the same
            // text.
            VideoFormatToStringConverter converter = new VideoFormatToStringConverter();
            for (int i = 0; i < videoFormatStrings.Length; i++)
            {
                videoFormatStrings[i] = (string) converter.Convert(videoFormats[i], targetType, parameter, culture);
            }

            // Sorted by display text, so the order follows the localized names, not the enum
            // order.
            Array.Sort(videoFormatStrings);

            return videoFormatStrings;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
