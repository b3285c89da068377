/*
 * Turns a ViewFrame into display text. A camera frame shows its camera's name, or the localized
 * not-found text when the camera is null, unnamed or removed. Any other frame shows its own Name,
 * and conversion is one-way only.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Client.Properties;
using Client.Views.Data;

namespace Client.Configuration.Cameras.ViewSettings.Private
{
    /// <summary>
    /// Converts ViewFrame to its name property.
    /// </summary>
    internal class ViewFrameToNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ViewFrame frame = value as ViewFrame;
            if (frame == null || value == DependencyProperty.UnsetValue)
            {
                // Binding.DoNothing keeps the target's current text instead of clearing it.
                return Binding.DoNothing;
            }

            CameraViewFrame cameraFrame = value as CameraViewFrame;
            if (cameraFrame != null)
            {
                if (cameraFrame.Camera == null || string.IsNullOrEmpty(cameraFrame.Camera.Name) || cameraFrame.Camera.IsRemoved)
                {
                    return Resources.Views_CameraNotFound;
                }
                return cameraFrame.Camera.Name;
            }

            return frame.Name;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
