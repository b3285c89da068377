/*
 * Code-behind for the siren-and-light action's WPF view; its constructor only loads the control's
 * XAML-defined content.
 */
using System.Windows.Controls;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.SirenAndLight
{
    /// <summary>
    /// Interaction logic for SirenAndLightActionView.xaml
    /// </summary>
    public partial class SirenAndLightActionView : UserControl
    {
        public SirenAndLightActionView()
        {
            InitializeComponent();
        }
    }
}
