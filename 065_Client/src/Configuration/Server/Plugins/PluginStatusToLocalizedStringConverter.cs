/*
 * Turns a plugin's component status into the localized text shown for it in the plugin list. Each
 * known status maps to its own resource string, NotInstalled maps to an empty string, and any
 * other value throws. Converting back also throws, so the converter fits only one-way bindings.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Client.Properties;
using WindowsClientApi.Services.Components;

namespace Client.Configuration.Server.Plugins {
  public class PluginStatusToLocalizedStringConverter : IValueConverter {
    #region Implementation of IValueConverter
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
      // The value must be a ComponentStatusDto; any other type makes this cast throw.
      ComponentStatusDto status = (ComponentStatusDto)value;

      switch(status) {
        case ComponentStatusDto.NotInstalled:
          // An uninstalled plugin shows no status text at all.
          return string.Empty;
        case ComponentStatusDto.Installing:
          return Resources.PluginStatus_Adding;
        case ComponentStatusDto.Updating:
          return Resources.PluginStatus_Updating;
        case ComponentStatusDto.Removed:
          return Resources.PluginStatus_Removed;
        case ComponentStatusDto.Uninstalling:
          return Resources.PluginStatus_Removing;
        case ComponentStatusDto.Starting:
          return Resources.PluginStatus_Starting;
        case ComponentStatusDto.Running:
          return Resources.PluginStatus_Running;
        case ComponentStatusDto.Stopping:
          return Resources.PluginStatus_Stopping;
        case ComponentStatusDto.Corrupt:
          return Resources.PluginStatus_Corrupted;
        default:
          // A status value added to the enum without a case here throws instead of showing blank
          // text.
          throw new ArgumentOutOfRangeException(nameof(value), "Unknown plugin status");
      }
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
      throw new NotImplementedException();
    }
    #endregion
  }
}
