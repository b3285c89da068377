/*
 * Returns true only when the first item of a read-only object collection is a camera whose device
 * has more than one view but a single video source.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

using Client.Common.Cameras.Data;
using Client.Management.Common.Devices;

namespace Client.Configuration.Cameras.CameraConfiguration;

public class ViewAreaDeviceToBoolConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        ReadOnlyCollection<object> collection = value as ReadOnlyCollection<object>;
        if (collection == null
            || collection.Count == 0)
        {
            return false;
        }

        // Only the first item is examined; later items never affect the result.
        CameraModel cameraModel = collection[0] as CameraModel;

        if (cameraModel == null)
        {
            return false;
        }

        DeviceModel deviceModel = cameraModel.Device;
        if (deviceModel == null)
        {
            return false;
        }

        // For example, ViewCount 4 with VideoSourceCount 1 gives true, while VideoSourceCount 2 or
        // ViewCount 1 gives false.
        return deviceModel.ViewCount > 1 && deviceModel.VideoSourceCount == 1;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
