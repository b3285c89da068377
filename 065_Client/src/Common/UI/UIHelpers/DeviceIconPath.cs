/*
 * Maps a device product type and icon status to a theme image name and loads it from the theme
 * image cache. Both public getters build the same base name and differ only in the suffix added
 * before ".png".
 */
using System.Windows.Media;
using Telvonex.Themes.ThemeImage;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Common.UI.UIHelpers
{
    /// <summary>
    /// Builds theme image names from a device type and status, e.g. Encoder with Disconnected gives
    /// "EncoderDisconnected.png", or "EncoderDisconnectedWhite.png" for the white variant.
    /// </summary>
    public class DeviceIconPath : IDeviceIconPath
    {
        /// <summary>
        /// For example, NetworkSpeaker with WrongTime looks up "NetworkSpeakerWrongTimeWhite.png".
        /// </summary>
        public ImageSource GetWhiteIcon(ProductType productType, DeviceIconStatus deviceStatus = DeviceIconStatus.Ok)
        {
            var icon = DeviceIconBase(productType, deviceStatus) + "White";

            return Client.Themes.ThemeImageCache.GetImage(icon + ".png");
        }

        public ImageSource GetIcon(ProductType productType, DeviceIconStatus deviceStatus = DeviceIconStatus.Ok)
        {
            var icon = DeviceIconBase(productType, deviceStatus);
                
            return Client.Themes.ThemeImageCache.GetImage(icon + ".png");
        }

        /// <summary>
        /// The name is the device part followed by the status part, with no separator between them.
        /// </summary>
        private static string DeviceIconBase(ProductType productType, DeviceIconStatus deviceStatus)
        {
            // Any product type not listed below falls back to the camera icon.
            var device = "Camera";

            switch (productType)
            {
                case ProductType.Encoder:
                    device = "Encoder";
                    break;
                case ProductType.NetworkDoorController:
                    device = "NetworkDoorController";
                    break;
                case ProductType.NetworkIoAudioModule:
                    // The spelling here is "NetworkIOAudioModule", with "IO" in capitals, unlike
                    // the enum member, so image files must use this casing.
                    device = "NetworkIOAudioModule";
                    break;
                case ProductType.NetworkSpeaker:
                    device = "NetworkSpeaker";
                    break;
            }
            

            // Ok, and any status not listed below, adds nothing, so Camera with Ok gives plain
            // "Camera".
            var status = string.Empty;
            switch (deviceStatus)
            {
                case DeviceIconStatus.Disconnected:
                    status = "Disconnected";
                    break;
                case DeviceIconStatus.WrongTime:
                    status = "WrongTime";
                    break;
            }

            return device + status;
        }
    }
}
