/*
 * One-way WPF value converter that turns a ComponentStatusDto into its localized display text from
 * the resource strings.
 */
using System.Globalization;
using System.Windows.Data;
using Client.Properties;
using WindowsClientApi.Services.Components;

namespace Client.Configuration.Server.Components;

public class ComponentStatusToLocalizedStringConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // This is an unboxing cast. A null value throws NullReferenceException and a boxed value
        // of another type throws InvalidCastException, both before the switch runs.
        var status = (ComponentStatusDto)value;
        switch (status)
        {
            case ComponentStatusDto.Stopped:
                return Resources.ComponentStatus_Stopped;
            case ComponentStatusDto.Adding:
                return Resources.ComponentStatus_Adding;
            case ComponentStatusDto.Updating:
                return Resources.ComponentStatus_Updating;
            case ComponentStatusDto.Removed:
                return Resources.ComponentStatus_Removed;
            case ComponentStatusDto.Removing:
                return Resources.ComponentStatus_Removing;
            case ComponentStatusDto.Starting:
                return Resources.ComponentStatus_Starting;
            case ComponentStatusDto.Running:
                return Resources.ComponentStatus_Running;
            case ComponentStatusDto.Stopping:
                return Resources.ComponentStatus_Stopping;
            case ComponentStatusDto.Corrupted:
                return Resources.ComponentStatus_Corrupted;
            case ComponentStatusDto.Unknown:
                return Resources.ComponentStatus_Unknown;

            // Any value outside the listed members throws ArgumentOutOfRangeException, so each new
            // ComponentStatusDto member needs its own case and resource string.
            default:
                throw new ArgumentOutOfRangeException(nameof(value), "Unknown component status");
        }
    }

    /// <summary>
    /// Only display conversion is supported; a binding that writes back through this converter
    /// throws.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
