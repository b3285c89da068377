/*
 * Code-behind for the status panel that gives its start, stop and restart buttons localized
 * captions from the resources.
 */
namespace Admin.UI.Status
{
    using System.Windows.Controls;
    using Properties;

    /// <summary>
    /// Interaction logic for StatusControl.xaml
    /// </summary>
    public partial class StatusControl : UserControl
    {
        public StatusControl()
        {
            this.InitializeComponent();
            // Runs after InitializeComponent, which creates the named buttons.
            this.StartShieldButton.Content = Properties.Resources.StatusControl_Start;
            this.StopShieldButton.Content = Properties.Resources.StatusControl_Stop;
            this.RestartShieldButton.Content = Properties.Resources.StatusControl_Restart;
        }
    }
}
