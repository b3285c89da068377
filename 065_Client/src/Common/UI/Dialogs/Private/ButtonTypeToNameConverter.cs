/*
 * Maps a message-box button layout plus a converter parameter to the localized caption for one
 * dialog button. The binding value must be a MessageBoxButton and the parameter a numeric string
 * for the button's slot, parsed with the binding culture. Known layout and slot pairs yield OK,
 * Cancel, Yes or No text from the resources. Null inputs and unknown slots mostly return
 * Binding.DoNothing, so the target keeps its current content.
 */
namespace Client.Common.UI.Dialogs.Private;

using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

/// <summary>
/// Converter between MessageBoxButton to button content.
/// </summary>
public class ButtonTypeToNameConverter : IValueConverter
{
    #region Implementation of IValueConverter

    /// <summary>
    /// Converts a value.
    /// </summary>
    /// <param name="value">The value produced by the binding source.</param>
    /// <param name="targetType">The type of the binding target property.</param>
    /// <param name="parameter">The converter parameter to use.</param>
    /// <param name="culture">The culture to use in the converter.</param>
    /// <returns>
    /// A converted value. If the method returns null, the valid null value is used.
    /// </returns>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Remains null when a YesNoCancel slot matches nothing, so that layout returns null
        // instead of Binding.DoNothing.
        string text = null;

        // Both inputs are needed because the caption depends on the layout and the slot together.
        if (value != null
            && parameter != null)
        {
            // Casting a value that is not a MessageBoxButton throws InvalidCastException. A
            // parameter that is not a numeric string makes int.Parse throw.
            switch ((MessageBoxButton)value)
            {
                case MessageBoxButton.OKCancel:
                {
                    // MessageBoxResult.OK is 1 and Cancel is 2, so the parameter "1" gives OK text
                    // and "2" gives Cancel text.
                    if (int.Parse((string)parameter, culture) == (int)MessageBoxResult.OK)
                    {
                        text = Properties.Resources.OK;
                    }
                    else if (int.Parse((string)parameter, culture) == (int)MessageBoxResult.Cancel)
                    {
                        text = Properties.Resources.Cancel;
                    }
                    else
                    {
                        // Any other slot, such as "3", leaves the target property unchanged.
                        return Binding.DoNothing;
                    }

                    break;
                }

                case MessageBoxButton.YesNo:
                {
                    // The YesNo layout uses plain slot numbers: "1" gives Yes and "2" gives No.
                    if (int.Parse((string)parameter, culture) == 1)
                    {
                        text = Properties.Resources.Yes_Acc;
                    }
                    else if (int.Parse((string)parameter, culture) == 2)
                    {
                        text = Properties.Resources.No_Acc;
                    }
                    else
                    {
                        return Binding.DoNothing;
                    }

                    break;
                }

                // Slots "1", "2" and "3" give Yes, No and Cancel. Any other slot falls through
                // with text still null.
                case MessageBoxButton.YesNoCancel:
                {
                    if (int.Parse((string)parameter, culture) == 1)
                    {
                        text = Properties.Resources.Yes_Acc;
                    }
                    else if (int.Parse((string)parameter, culture) == 2)
                    {
                        text = Properties.Resources.No_Acc;
                    }
                    else if (int.Parse((string)parameter, culture) == 3)
                    {
                        text = Properties.Resources.Cancel;
                    }

                    break;
                }

                // Only slot "1" (MessageBoxResult.OK) has a caption in the single-button layout.
                case MessageBoxButton.OK:
                {
                    if (int.Parse((string)parameter, culture) == (int)MessageBoxResult.OK)
                    {
                        text = Properties.Resources.OK;
                    }
                    else
                    {
                        return Binding.DoNothing;
                    }

                    break;
                }

                // Any layout value other than the four handled above is rejected with an exception
                // rather than a blank caption.
                default:
                    throw new ArgumentException("Button type can only be OK, OKCancel, YesNo or YesNoCancel");
            }
        }
        else
        {
            // A missing value or parameter leaves the target untouched instead of clearing it.
            return Binding.DoNothing;
        }

        // Reached only after a matched case, or after a YesNoCancel case that matched no slot
        // (null).
        return text;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }

    #endregion Implementation of IValueConverter
}
