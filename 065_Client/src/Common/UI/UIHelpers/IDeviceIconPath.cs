/*
 * Returns an image for a device's product type and icon status, in a white variant and a default
 * variant; the status defaults to Ok.
 */
using System.Windows.Media;
using Telvonex.Core.Logging;
using Telvonex.Core.Logging.Private;
using Telvonex.UI;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Common.UI.UIHelpers
{
    public interface IDeviceIconPath
    {
        ImageSource GetWhiteIcon(ProductType productType, DeviceIconStatus deviceStatus = DeviceIconStatus.Ok);
        ImageSource GetIcon(ProductType productType, DeviceIconStatus deviceStatus = DeviceIconStatus.Ok);
    }
}
