namespace Client.Application.ConnectionFileSettingsExport
{
    public class ConnectionFileSettingsExportView : UserControl
    {
        /// <summary>
        /// InitializeComponent builds the markup-defined content and must run first.
        /// </summary>
        public ConnectionFileSettingsExportView()
        {
            InitializeComponent();
        }
    }
}
