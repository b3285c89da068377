namespace Client.Recordings.VideoRedaction
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    /// <summary>
    /// Returns the pixel coordinate of a segment's centre from its start fraction, length fraction
    /// and parent size. For example, start 0.2, length 0.1 and parent 500 give (0.2 + 0.05) * 500 =
    /// 125.
    /// </summary>
    public class LengthToCenterPointConverter : IMultiValueConverter
    {
        /// <inheritdoc />
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // DoNothing leaves the bound target at its current value instead of raising a binding
            // error.
            if (values is not { Length: 3 })
            {
                return Binding.DoNothing;
            }

            // Not sure why, but the values sometimes become a double.Nan for a short period of time. This is a workaround to avoid getting an error. Still don't understand what is going on.
            if (values[0] is not double positionLeft || double.IsNaN(positionLeft) ||
                values[1] is not double lengthAsPercentage || double.IsNaN(lengthAsPercentage) ||
                values[2] is not double parentSize || double.IsNaN(parentSize))
            {
                return Binding.DoNothing;
            }

            return (positionLeft + (lengthAsPercentage * 0.5d)) * parentSize;
        }

        /// <inheritdoc />
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
