namespace Client.Application.BodyWornSettingsExport
{
    public class BodyWornSettingsExportView : UserControl
    {
        /// <summary>
        /// Markup lives in the XAML partial loaded by InitializeComponent.
        /// </summary>
        public BodyWornSettingsExportView() => InitializeComponent();
    }
}
