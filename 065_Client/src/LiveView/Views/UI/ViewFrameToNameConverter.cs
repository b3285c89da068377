/*
 * Turns a view frame into the text shown for it. A camera frame shows its camera's name, and any
 * other frame shows its own Name. A camera that is null, unnamed or removed gives the localized
 * not-found text. Values that are not frames return Binding.DoNothing, so the binding target keeps
 * its value. ConvertBack throws NotSupportedException, which limits the converter to one-way
 * bindings.
 */
using Client.LiveView.Views.Data;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows;
using Client.Properties;

namespace Client.LiveView.Views.UI
{
    class ViewFrameToNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var viewFrame = value as ViewFrame;
            if (viewFrame == null || value == DependencyProperty.UnsetValue)
            {
                return Binding.DoNothing;
            }

            var cameraViewFrame = value as CameraViewFrame;
            if (cameraViewFrame != null)
            {
                var camera = cameraViewFrame.Camera;
                // An empty name is treated like a missing camera, so the text is never blank.
                if (camera == null || string.IsNullOrEmpty(camera.Name) || camera.IsRemoved)
                {
                    return Resources.Views_CameraNotFound;
                }

                return camera.Name;
            }

            return viewFrame.Name;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
