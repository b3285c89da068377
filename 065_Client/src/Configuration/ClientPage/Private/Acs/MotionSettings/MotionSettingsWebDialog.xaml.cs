using System.Windows;
using Client.Common.RenderWindow;

namespace Client.Configuration.ClientPage.Private.Acs.MotionSettings
{
    /// <summary>
    /// Chrome Window for displaying Motion Settings in an embedded web browser with its own menu
    /// </summary>
    public partial class MotionSettingsWebDialog : ChromeWindow
    {
        public MotionSettingsWebDialog()
        {
            InitializeComponent();
        }
    }
}
