/*
 * Code-behind for a user control; its constructor only calls InitializeComponent to load the
 * markup-defined layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.Component
{
    /// <summary>
    /// Interaction logic for ComponentTriggerView.xaml
    /// </summary>
    public partial class ComponentTriggerView : UserControl
    {
        public ComponentTriggerView()
        {
            InitializeComponent();
        }
    }
}
