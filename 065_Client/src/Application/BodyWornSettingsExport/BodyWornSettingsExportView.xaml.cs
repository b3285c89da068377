namespace Client.Application.BodyWornSettingsExport
{
    public partial class BodyWornSettingsExportView : UserControl
    {
        /// <summary>
        /// Markup lives in the XAML partial loaded by InitializeComponent.
        /// </summary>
        public BodyWornSettingsExportView() => InitializeComponent();
    }
}
