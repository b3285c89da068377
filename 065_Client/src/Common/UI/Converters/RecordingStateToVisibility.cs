/*
 * WPF converter that shows an element only while the recording state is Marking and collapses it
 * for any other state; null or unset input returns Binding.DoNothing so the target keeps its
 * value, and converting back is not supported.
 */
using System;
using System.Windows;
using System.Windows.Data;

using WindowsClientApi.Video.Recording;

namespace Client.Common.UI.Converters {
    public class RecordingStateToVisibility : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            if (value == null || value == DependencyProperty.UnsetValue) {
                return Binding.DoNothing;
            } else {
                // A non-null value that is not a RecordingState makes this cast throw.
                RecordingState text = (RecordingState) value;
                return text == RecordingState.Marking ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            throw new NotSupportedException();
        }
    }
}
