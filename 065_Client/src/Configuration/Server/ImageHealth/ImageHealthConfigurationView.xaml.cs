/*
 * Code-behind for the image-health configuration view. It only initializes the XAML and supplies
 * the column layout behind the view's static dialog settings.
 */
using Client.Configuration.Application.Settings;
using Client.Configuration.Application.Settings.DialogConfiguration;
using Client.Configuration.Server.ImageHealth;
using System.Windows.Controls;

namespace Client.Configuration.Server.ImageHealth
{
    /// <summary>
    /// ImageHealthConfigurationView.xaml 的交互逻辑
    /// </summary>
    public partial class ImageHealthConfigurationView : UserControl
    {
        /// <summary>
        /// Static and getter-only, so all instances share one settings object. GetColumnSettings is
        /// handed to DialogSettingsFactory as a method group.
        /// </summary>
        public static IDialogSettings Settings { get; } = DialogSettingsFactory.Acquire<ImageHealthConfigurationView>(GetColumnSettings);

        public ImageHealthConfigurationView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registers ten columns, each with a key, a default width and a flag. The flag is true for
        /// the name, the four checks and the server name, and false for the four device columns.
        /// The check columns use literal keys that match no property of ImageHealthCameraViewModel.
        /// The others use nameof, so renaming a property changes its key.
        /// </summary>
        private static DialogSettings GetColumnSettings()
        {
            var columnSettings = new DialogSettings();
            columnSettings.Register(nameof(ImageHealthCameraViewModel.Name), DefaultColumnWidths.CameraName, true);
            columnSettings.Register("Blocked", DefaultColumnWidths.ImageHealthBlocked, true);
            columnSettings.Register("Redirected", DefaultColumnWidths.ImageHealthRedirected, true);
            columnSettings.Register("Blurry", DefaultColumnWidths.ImageHealthBlurry, true);
            columnSettings.Register("Underexposed", DefaultColumnWidths.ImageHealthUnderexposed, true);
            columnSettings.Register(nameof(ImageHealthCameraViewModel.Address), DefaultColumnWidths.DeviceAddress, false);
            columnSettings.Register(nameof(ImageHealthCameraViewModel.Model), DefaultColumnWidths.DeviceModel, false);
            columnSettings.Register(nameof(ImageHealthCameraViewModel.Manufacturer), DefaultColumnWidths.DeviceManufacturer, false);
            columnSettings.Register(nameof(ImageHealthCameraViewModel.MacAddress), DefaultColumnWidths.DeviceMacAddress, false);
            columnSettings.Register(nameof(ImageHealthCameraViewModel.ServerName), DefaultColumnWidths.ServerName, true);

            return columnSettings;
        }
    }
}
