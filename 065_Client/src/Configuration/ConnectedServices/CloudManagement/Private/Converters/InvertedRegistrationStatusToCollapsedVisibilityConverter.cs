/*
 * WPF value converter that collapses content when a registration exists. A value that is not a
 * RegistrationStatus, including null, gives Visible. A RegistrationStatus converter parameter
 * turns it into an equality test that collapses only the matching status. Without one, None is
 * Visible and Partial or Full is Collapsed. Only the forward direction is supported.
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
    public class InvertedRegistrationStatusToCollapsedVisibilityConverter : IValueConverter
    {
        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is RegistrationStatus registrationStatus))
            {
                return Visibility.Visible;
            }

            if (parameter is RegistrationStatus registrationStatusParameter)
            {
                // Example: value Partial with parameter Partial gives Collapsed; with parameter
                // Full it gives Visible.
                return registrationStatus == registrationStatusParameter ? Visibility.Collapsed : Visibility.Visible;
            }

            switch (registrationStatus)
            {
                case RegistrationStatus.None:
                    return Visibility.Visible;

                case RegistrationStatus.Partial:
                case RegistrationStatus.Full:
                    return Visibility.Collapsed;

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
