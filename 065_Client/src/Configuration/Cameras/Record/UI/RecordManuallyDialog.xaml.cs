/*
 * Code-behind for the record-manually dialog window. Its static Settings registers the Name and
 * Status columns with default widths through GetColumnSettings.
 */
using System.Windows;
using System.Windows.Controls;
using Client.Configuration.Application.Settings.DialogConfiguration;
using Client.Common.RenderWindow;
using Client.Common.UI.Controls;

namespace Client.Configuration.Cameras.Record.UI
{
    public partial class RecordManuallyDialog : ChromeWindow
    {
        /// <summary>
        /// A static initializer, evaluated once for the type. GetColumnSettings is passed as a
        /// delegate, so the factory decides when to run it.
        /// </summary>
        public static IDialogSettings Settings { get; } = DialogSettingsFactory.Acquire<RecordManuallyDialog>(GetColumnSettings);

        public RecordManuallyDialog()
        {
            InitializeComponent();
        }

        private static DialogSettings GetColumnSettings()
        {
            // A fresh settings object is built on each call, with the two columns registered in
            // display order.
            DialogSettings dialogSettings = new DialogSettings();
            dialogSettings.Register("Name", DefaultColumnWidths.CameraName, true);
            dialogSettings.Register("Status", DefaultColumnWidths.Status, true);
            return dialogSettings;
        }
    }
}
