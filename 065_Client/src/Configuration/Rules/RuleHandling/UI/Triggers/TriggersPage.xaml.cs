/*
 * Code-behind for the trigger page view, which only loads its XAML-defined components.
 */
using System.Windows.Controls;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers
{
    public partial class TriggersPage : UserControl
    {
        public TriggersPage()
        {
            this.InitializeComponent();
        }
    }
}
