/*
 * WPF value converter that shows content only when a registration exists, the reverse of the
 * inverted converter. A value that is not a RegistrationStatus, including null, gives Collapsed. A
 * RegistrationStatus parameter makes it show only the matching status. Without one, None is
 * Collapsed and Partial or Full is Visible. Only the forward direction is supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Client.Configuration.ConnectedServices.CloudManagement.Private.Converters
{
    /// <summary>
    ///     Converts <see cref="RegistrationStatus" /> (value) to <see cref="Visibility" />.
    /// </summary>
    public class RegistrationStatusToCollapsedVisibilityConverter : IValueConverter
    {
        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is RegistrationStatus registrationStatus))
            {
                return Visibility.Collapsed;
            }

            if (parameter is RegistrationStatus registrationStatusParameter)
            {
                // Example: value Full with parameter Full gives Visible; with parameter Partial it
                // gives Collapsed.
                return registrationStatus == registrationStatusParameter ? Visibility.Visible : Visibility.Collapsed;
            }

            switch (registrationStatus)
            {
                case RegistrationStatus.None:
                    return Visibility.Collapsed;
                case RegistrationStatus.Partial:
                case RegistrationStatus.Full:
                    return Visibility.Visible;
                default:
                    throw new ArgumentOutOfRangeException(nameof(value), value, null);
            }
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
