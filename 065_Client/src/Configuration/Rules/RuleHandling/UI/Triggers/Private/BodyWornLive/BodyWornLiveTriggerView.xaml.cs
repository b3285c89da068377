/*
 * Code-behind for a user control whose constructor only loads its XAML-defined content through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.BodyWornLive
{
    /// <summary>
    /// Interaction logic for BodyWornLiveTriggerView.xaml
    /// </summary>
    public partial class BodyWornLiveTriggerView : UserControl
    {
        public BodyWornLiveTriggerView()
        {
            InitializeComponent();
        }
    }
}
