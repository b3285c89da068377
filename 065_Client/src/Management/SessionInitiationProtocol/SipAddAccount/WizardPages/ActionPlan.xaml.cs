/*
 * Code-behind for the action plan page view, whose columns and rows ActionPlanViewModel exposes as
 * DeviceActionView and DeviceActionViewItemSource.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Management.SessionInitiationProtocol.SipAddAccount.WizardPages
{
    /// <summary>
    /// Interaction logic for ActionPlan.xaml
    /// </summary>
    public partial class ActionPlan : UserControl
    {
        public ActionPlan()
        {
            this.InitializeComponent();
        }
    }
}
