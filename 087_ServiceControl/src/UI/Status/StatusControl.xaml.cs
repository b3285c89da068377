/*
 * Code-behind for the status view that gives the start, stop and restart buttons, for both the
 * service and the database, their localized captions.
 */
namespace ServiceControl.UI.Status
{
    using System.Windows.Controls;
    using Properties;

    public partial class StatusControl
    {
        public StatusControl()
        {
            // This must run first, because the named buttons below are created by loading the
            // markup and are null before it.
            InitializeComponent();

            StartAcsServiceShieldButton.Content = Properties.Resources.StatusControl_Start;
            StopAcsServiceShieldButton.Content = Properties.Resources.StatusControl_Stop;
            RestartAcsServiceShieldButton.Content = Properties.Resources.StatusControl_Restart;

            StartDatabaseShieldButton.Content = Properties.Resources.StatusControl_Start;
            StopDatabaseShieldButton.Content = Properties.Resources.StatusControl_Stop;
            RestartDatabaseShieldButton.Content = Properties.Resources.StatusControl_Restart;
        }
    }
}
