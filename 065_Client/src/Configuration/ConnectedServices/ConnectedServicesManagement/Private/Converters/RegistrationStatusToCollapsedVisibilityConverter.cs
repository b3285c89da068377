/*
 * Turns a RegistrationStatus into a Visibility that shows elements only when the status matches
 * the expected one.
 */
using System;
using System.Windows;

namespace Client.Configuration.ConnectedServices.ConnectedServicesManagement.Private.Converters
{
  public class RegistrationStatusToCollapsedVisibilityConverter : System.Windows.Data.IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // A null value or a non-status value collapses the element.
      RegistrationStatus status;
      if (value is RegistrationStatus)
      {
        status = (RegistrationStatus) value;
      }
      else
      {
        return Visibility.Collapsed;
      }

      // With a status parameter, the element is visible only on an exact match; for example,
      // Offboarded against Onboarded collapses.
      if (parameter is RegistrationStatus)
      {
        var expectedStatus = (RegistrationStatus) parameter;
        if (status == expectedStatus)
        {
          return Visibility.Visible;
        }
        else
        {
          return Visibility.Collapsed;
        }
      }
      else
      {
        // Without a parameter, Onboarded shows, Offboarded collapses, and any other value throws.
        switch (status)
        {
          case RegistrationStatus.Offboarded:
            return Visibility.Collapsed;
          case RegistrationStatus.Onboarded:
            return Visibility.Visible;
          default:
            throw new ArgumentOutOfRangeException(nameof(value), value, null);
        }
      }
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // One-way only, so two-way bindings fail.
      throw new NotImplementedException();
    }
  }
}
