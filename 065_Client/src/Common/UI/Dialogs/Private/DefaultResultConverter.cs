namespace Client.Common.UI.Dialogs.Private;

using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

/// <summary>
/// Converter between view model result and MessageBoxResult.
/// </summary>
internal class DefaultResultConverter : IMultiValueConverter
{
    #region Implementation of IMultiValueConverter

    /// <summary>
    /// Converts a value.
    /// </summary>
    /// <param name="values">The value produced by the binding source.</param>
    /// <param name="targetType">The type of the binding target property.</param>
    /// <param name="parameter">The converter parameter to use.</param>
    /// <param name="culture">The culture to use in the converter.</param>
    /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        // The result is true only for the one button position that matches the default result.
        // Every other position gets false.
        var returnValue = false;

        // values[0] must hold a MessageBoxResult and values[1] a MessageBoxButton. Any other
        // content, such as an unset value, fails the casts.
        if (values != null)
        {
            var result = (MessageBoxResult)values[0];
            var buttonType = (MessageBoxButton)values[1];

            switch (result)
            {
                case MessageBoxResult.OK:
                    // The parameter is parsed only after the button type matches, because &&
                    // short-circuits. With buttons that cannot show the default result, a null
                    // parameter is never parsed.
                    if (((buttonType == MessageBoxButton.OK) || (buttonType == MessageBoxButton.OKCancel)) && (int.Parse((string)parameter, culture) == (int)MessageBoxResult.OK))
                    {
                        returnValue = true;
                    }

                    break;
                case MessageBoxResult.Cancel:
                    // Cancel is position 2 in OKCancel, which equals MessageBoxResult.Cancel, and
                    // position 3 in YesNoCancel. For a Cancel default with YesNoCancel buttons,
                    // only the button with parameter "3" gets true.
                    if (((buttonType == MessageBoxButton.OKCancel) && (int.Parse((string)parameter, culture) == (int)MessageBoxResult.Cancel)) || ((buttonType == MessageBoxButton.YesNoCancel) && (int.Parse((string)parameter, culture) == 3)))
                    {
                        returnValue = true;
                    }

                    break;
                case MessageBoxResult.Yes:
                    // Yes is position 1 and No is position 2, for both YesNo and YesNoCancel.
                    if (((buttonType == MessageBoxButton.YesNoCancel) || (buttonType == MessageBoxButton.YesNo)) && (int.Parse((string)parameter, culture) == 1))
                    {
                        returnValue = true;
                    }

                    break;
                case MessageBoxResult.No:
                    if (((buttonType == MessageBoxButton.YesNoCancel) || (buttonType == MessageBoxButton.YesNo)) && (int.Parse((string)parameter, culture) == 2))
                    {
                        returnValue = true;
                    }

                    break;
                // A None result, or any other value, marks no button as the default.
                case MessageBoxResult.None:
                default:
                    {
                        returnValue = false;
                        break;
                    }
            }
        }
        else
        {
            return Binding.DoNothing;
        }

        return returnValue;
    }

    /// <summary>
    /// Converts a value.
    /// </summary>
    /// <param name="value">The value that is produced by the binding target.</param>
    /// <param name="targetTypes">The type to convert to.</param>
    /// <param name="parameter">The converter parameter to use.</param>
    /// <param name="culture">The culture to use in the converter.</param>
    /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
    /// <exception cref="System.NotImplementedException">
    /// The method or operation is not implemented.
    /// </exception>
    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        // The conversion is one-way only.
        throw new NotImplementedException("The method or operation is not implemented.");
    }

    #endregion Implementation of IMultiValueConverter
}
