namespace Client.Configuration.Cameras.ViewSettings.Private
{
  using System;
  using System.Diagnostics.CodeAnalysis;
  using System.Windows.Data;

  using Client.Common.Cameras.Data;

  /// <summary>
  /// Converts a <see cref="CameraModel"/> info to whether the camera should be disabled or not.<br />
  /// If <c>Device</c> is null, the camera is removed or <c>IsEnabled</c> is false, the camera is counted as disabled.
  /// </summary>
  public class CameraInfoToCameraDisabledConverter : IValueConverter
  {
    /// <inheritdoc/>
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      if (value == null)
      {
        // Null input, or input that is not a CameraModel, leaves the bound value unchanged instead
        // of forcing either state.
        return Binding.DoNothing;
      }

      var cameraModel = value as CameraModel;
      if (cameraModel == null)
      {
        return Binding.DoNothing;
      }

      // Returns a boxed bool, where true means disabled. Any one of the three conditions is
      // enough.
      return cameraModel.Device == null || cameraModel.IsRemoved || cameraModel.IsEnabled == false;
    }

    /// <inheritdoc/>
    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // The conversion is one-way only.
      throw new NotSupportedException();
    }
  }
}
