/*
 * Pairs the current image settings of a camera with their capabilities. It is returned by the load
 * call, and a new instance holding the snapshot is built for the revert write.
 */
using System.Windows;

namespace Client.Configuration.Cameras.ImageConfiguration.Data
{
    public class ImageConfigurationDO : DependencyObject
    {
        /// <summary>
        /// Both properties default to null, and as dependency properties they belong to the thread
        /// that created the object.
        /// </summary>
        public static readonly DependencyProperty SettingsProperty =
            DependencyProperty.Register("Settings", typeof(ImageSettingsDO), typeof(ImageConfigurationDO));

        public static readonly DependencyProperty CapabilitiesProperty =
            DependencyProperty.Register("Capabilities", typeof(ImageCapabilitiesDO), typeof(ImageConfigurationDO));

        public ImageSettingsDO Settings
        {
            get { return (ImageSettingsDO)GetValue(SettingsProperty); }
            set { SetValue(SettingsProperty, value); }
        }

        public ImageCapabilitiesDO Capabilities
        {
            get { return (ImageCapabilitiesDO)GetValue(CapabilitiesProperty); }
            set { SetValue(CapabilitiesProperty, value); }
        }
    }
}
