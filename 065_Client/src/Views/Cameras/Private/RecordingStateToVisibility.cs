namespace Client.Views.Cameras.Private
{
    using System;
    using System.Windows;
    using System.Windows.Data;

    using WindowsClientApi.Video.Recording;

    /// <summary>
    /// Converts a RecordingState value to a Visibility value.
    /// If the RecordingState value is equal to OngoingRecording, Visible is returned, otherwise Collapsed.
    /// </summary>
    public class RecordingStateToVisibility : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null or unset input leaves the target unchanged instead of collapsing it. Any other
            // non-RecordingState value throws on the cast below.
            if (value == null || value == DependencyProperty.UnsetValue)
            {
                return Binding.DoNothing;
            }

            RecordingState state = (RecordingState)value;
            return state == RecordingState.OngoingRecording ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The conversion is one-way; any two-way binding fails here.
            throw new NotSupportedException();
        }
    }
}
