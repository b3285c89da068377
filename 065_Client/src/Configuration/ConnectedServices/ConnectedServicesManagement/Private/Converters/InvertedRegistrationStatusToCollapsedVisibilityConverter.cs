/*
 * Turns a RegistrationStatus into a Visibility that shows elements while the status is not the
 * expected one. This is the inverse of RegistrationStatusToCollapsedVisibilityConverter.
 */
using System;
using System.Windows;

namespace Client.Configuration.ConnectedServices.ConnectedServicesManagement.Private.Converters
{
  public class InvertedRegistrationStatusToCollapsedVisibilityConverter : System.Windows.Data.IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      RegistrationStatus registrationStatus;
      // A null value or a non-status value shows the element.
      if (value is RegistrationStatus)
      {
        registrationStatus = (RegistrationStatus) value;
      }
      else
      {
        return Visibility.Visible;
      }

      // With a status parameter, the element is collapsed only on an exact match; for example,
      // Onboarded against Onboarded collapses.
      if (parameter is RegistrationStatus)
      {
        var expectedRegistrationStatus = (RegistrationStatus) parameter;
        if (registrationStatus != expectedRegistrationStatus)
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
        // Without a parameter, Offboarded shows, Onboarded collapses, and any other value throws.
        switch (registrationStatus)
        {
          case RegistrationStatus.Offboarded:
            return Visibility.Visible;
          case RegistrationStatus.Onboarded:
            return Visibility.Collapsed;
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
