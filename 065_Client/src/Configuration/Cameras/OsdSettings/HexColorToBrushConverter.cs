/*
 * Turns a seven-character string such as "#1E90FF" into a frozen WPF brush for a one-way binding;
 * any other input, or one BrushConverter cannot parse, leaves the bound property unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using Telvonex.Core.Logging;

namespace Client.Configuration.Cameras.OsdSettings;

/// <summary>
/// Converts a "#RRGGBB" hex string to a frozen WPF brush for use in the OSD color pickers.
/// </summary>
internal class HexColorToBrushConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Only strings of exactly seven characters are parsed, so "#RRGGBB" gets through while
        // "#AARRGGBB" or a name like "Red" falls straight to DoNothing.
        if (value is string hex &&
            !string.IsNullOrWhiteSpace(hex) &&
            hex.Length == 7)
        {
            try
            {
                var brush = (SolidColorBrush)new BrushConverter().ConvertFromString(hex)!;
                brush.Freeze();
                return brush;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Debug($"Failed to convert hex color string to WPF brush: {ex}");
            }
        }

        // Binding.DoNothing keeps the target's current value instead of clearing it.
        return Binding.DoNothing;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}
