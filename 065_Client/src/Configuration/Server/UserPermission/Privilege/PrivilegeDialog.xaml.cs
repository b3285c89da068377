/*
 * Code-behind for the privilege dialog. Each construction stores in the static Settings, shared by
 * all instances, the dialog settings obtained from DialogSettingsFactory. CreateColumnSettings is
 * passed as the factory and registers default widths for the I/O name and camera name columns.
 * Resizing is set up once the window has loaded.
 */
using System.Windows;
using Telvonex.UI;
using Client.Configuration.Application.Settings.DialogConfiguration;

namespace Client.Configuration.Server.UserPermission.Privilege
{
    /// <summary>
    ///     Interaction logic for PrivilegeDialog.xaml
    /// </summary>
    public partial class PrivilegeDialog
    {
        public static IDialogSettings Settings { get; private set; }

        public PrivilegeDialog()
        {
            Settings = DialogSettingsFactory.Acquire<PrivilegeDialog>(CreateColumnSettings);
            InitializeComponent();
        }

        private static DialogSettings<PrivilegeDialog> CreateColumnSettings()
        {
            var settings = new DialogSettings<PrivilegeDialog>();
            settings.Columns.Register("IOName", DefaultColumnWidths.IOPortName, true);
            settings.Columns.Register("CameraName", DefaultColumnWidths.CameraName, true);

            return settings;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WindowHelper.SetupResizing(this);
        }
    }
}
