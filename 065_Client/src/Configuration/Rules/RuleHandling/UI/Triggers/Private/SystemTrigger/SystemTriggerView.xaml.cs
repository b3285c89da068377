/*
 * Code-behind for the system trigger view, which only builds the XAML-defined content of this user
 * control.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.SystemTrigger
{
    /// <summary>
    /// Interaction logic for SystemTriggerView.xaml
    /// </summary>
    public partial class SystemTriggerView : UserControl
    {
        public SystemTriggerView()
        {
            InitializeComponent();
        }
    }
}
