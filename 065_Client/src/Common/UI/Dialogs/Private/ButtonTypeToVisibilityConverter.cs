namespace Client.Common.UI.Dialogs.Private;

using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

/// <summary>
/// Converter between MessageBoxButton to button visibility.
/// </summary>
internal class ButtonTypeToVisibilityConverter : IValueConverter
{
    #region Implementation of IValueConverter

    /// <summary>
    /// Converts a value.
    /// </summary>
    /// <param name="value">The value produced by the binding source.</param>
    /// <param name="targetType">The type of the binding target property.</param>
    /// <param name="parameter">The converter parameter to use.</param>
    /// <param name="culture">The culture to use in the converter.</param>
    /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Collapsed is the default, so any position not matched below stays hidden.
        var visibility = Visibility.Collapsed;

        // A null value or parameter returns Binding.DoNothing and keeps the current visibility. A
        // parameter that is not numeric text throws.
        if (value != null && parameter != null)
        {
            switch ((MessageBoxButton)value)
            {
                case MessageBoxButton.OKCancel:
                    {
                        // MessageBoxResult.OK is 1 and Cancel is 2, so positions 1 and 2 are shown
                        // for OKCancel and all other positions stay collapsed.
                        if ((int.Parse((string)parameter, culture) == (int)MessageBoxResult.OK) || (int.Parse((string)parameter, culture) == (int)MessageBoxResult.Cancel))
                        {
                            visibility = Visibility.Visible;
                        }
                        else if (int.Parse((string)parameter, culture) == (int)MessageBoxResult.No)
                        {
                            visibility = Visibility.Collapsed;
                        }

                        break;
                    }

                case MessageBoxButton.YesNo:
                    {
                        // For YesNo, positions 1 and 2 are shown and position 3 stays collapsed.
                        if ((int.Parse((string)parameter, culture) == 1) || (int.Parse((string)parameter, culture) == 2))
                        {
                            visibility = Visibility.Visible;
                        }
                        else if (int.Parse((string)parameter, culture) == 3)
                        {
                            visibility = Visibility.Collapsed;
                        }

                        break;
                    }

                case MessageBoxButton.YesNoCancel:
                    {
                        // For YesNoCancel every position is shown without parsing the parameter,
                        // including positions beyond 3.
                        visibility = Visibility.Visible;
                        break;
                    }

                case MessageBoxButton.OK:
                    {
                        // For OK only position 1 is shown.
                        if (int.Parse((string)parameter, culture) == (int)MessageBoxResult.OK)
                        {
                            visibility = Visibility.Visible;
                        }
                        else if ((int.Parse((string)parameter, culture) == (int)MessageBoxResult.No) || (int.Parse((string)parameter, culture) == (int)MessageBoxResult.Cancel))
                        {
                            visibility = Visibility.Collapsed;
                        }

                        break;
                    }

                default:
                    // Any other MessageBoxButton value throws.
                    throw new ArgumentException("Button type can only be OK, OKCancel, YesNo or YesNoCancel");
            }
        }
        else
        {
            return Binding.DoNothing;
        }

        return visibility;
    }

    /// <summary>
    /// Converts a value.
    /// </summary>
    /// <param name="value">The value that is produced by the binding target.</param>
    /// <param name="targetType">The type to convert to.</param>
    /// <param name="parameter">The converter parameter to use.</param>
    /// <param name="culture">The culture to use in the converter.</param>
    /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
    /// <exception cref="System.NotSupportedException">This method is not implemented.</exception>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // The conversion is one-way only.
        throw new NotSupportedException();
    }

    #endregion Implementation of IValueConverter
}
