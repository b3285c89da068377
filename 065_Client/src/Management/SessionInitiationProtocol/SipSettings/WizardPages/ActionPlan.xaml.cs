/*
 * Code-behind for the action plan wizard page; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Client.Management.SessionInitiationProtocol.SipSettings.WizardPages
{
    public partial class ActionPlan : UserControl
    {
        public ActionPlan()
        {
            InitializeComponent();
        }
    }
}
