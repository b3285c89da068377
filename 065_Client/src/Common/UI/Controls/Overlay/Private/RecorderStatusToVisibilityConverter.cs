using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

using Client.Common.UI.Controls.ManualButtons;

namespace Client.Common.UI.Controls.Overlay.Private
{
    /// <summary>
    /// Converter that takes a <see cref="RecorderStatus"/> and returns a <see cref="Visibility"/>
    /// for the record and stop buttons.
    /// </summary>
    internal class RecorderStatusToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">
        /// Denotes if the converter is used for the Record or Stop button.
        /// Acceptable values: "REC" and "STOP"
        /// </param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// Visibility.Visible if the button denoted by "REC"/"STOP" is shown for the given status.
        /// Otherwise returns Visibility.Hidden
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var converterParameter = parameter as string;
            // An UnsetValue or null value makes this unboxing cast throw, unlike the multi-value
            // converter, which checks first.
            var recorderStatus = (RecorderStatus)value;
            // A missing or unknown parameter always yields Hidden.
            if (converterParameter != null)
            {
                // The Record button is only visible in some of the states.
                if (converterParameter.Equals("REC", StringComparison.Ordinal))
                {
                    if (recorderStatus == RecorderStatus.Offline ||
                        recorderStatus == RecorderStatus.Teardown)
                    {
                        return Visibility.Visible;
                    }
                }

                // The Stop button is only visible in some of the states.
                else if (converterParameter.Equals("STOP", StringComparison.Ordinal))
                {
                    if (recorderStatus == RecorderStatus.Recording ||
                        recorderStatus == RecorderStatus.Setup)
                    {
                        return Visibility.Visible;
                    }
                }
            }

            return Visibility.Hidden;
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// Never returns; converting back is not supported.
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }
    }
}
